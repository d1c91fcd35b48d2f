/*
 * Shows a win amount over a glow that rotates twice by 120° and then closes itself, unless the
 * user pressed close first. Both paths go through close, which runs every registered callback and
 * then closes the Screen. m_isClosedByUser stops the tween's completion handler from closing a
 * second time.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	[RequireComponent (typeof(Screen))]
	public class VideoPokerWinLayer : MonoBehaviour 
	{
		public TMPro.TextMeshPro m_winLayerText;
		
		public GameObject m_glow;

		private Action m_onClose;

		public tk2dUIItem m_closeButton;

		private Screen m_screen;

		private GoTweenChain m_rotationTween;

		public AudioClip m_winSound;

		private bool m_isClosedByUser;
		
		public void Awake()
		{

			m_screen = GetComponent<Screen>();

			SpriteRenderer  m_glowSprite = m_glow.GetComponent<SpriteRenderer>();
			// Only alpha changes, to 0.5; the color channels stay as authored.
			m_glowSprite.color = new Color(m_glowSprite.color.r, m_glowSprite.color.g, m_glowSprite.color.b, 0.5f);

			m_closeButton.OnClick += onClose;
		}

		void OnDestroy()
		{
			m_closeButton.OnClick -= onClose;
			m_onClose -= onClose;
		}

		public void registerToOnClose(Action onClose)
		{
			// Handlers accumulate; close invokes the delegate without a null check, so at least
			// one must be registered before closing.
			m_onClose += onClose;
		}

		public void setWin(long win)
		{
			m_winLayerText.text = Tools.getNumericFormatString(win);
		}

		private void Start()
		{
			if (m_winSound != null) 
			{
				SoundManager.sharedManager().playEffectAndDestroy(m_winSound);
			}

			m_rotationTween = new GoTweenChain();
			// Each leg turns 120° relative over 1.3 s, for 240° in 2.6 s, after which the layer
			// closes by itself.
			m_rotationTween.append(m_glow.gameObject.transform.rotationTo(1.3f, Quaternion.Euler(0,0,120),true));
			m_rotationTween.append(m_glow.gameObject.transform.rotationTo(1.3f, Quaternion.Euler(0,0,120),true));
			m_rotationTween.setOnCompleteHandler((Tween) => {
				if (!m_isClosedByUser) {
					close();
				}
			});
			m_rotationTween.play();
		}

		public void onClose()
		{
			m_isClosedByUser = true;
			Go.killAllTweensWithTarget(m_glow.gameObject.transform);
			close();
		}

		private void close()
		{
			m_onClose();
			m_screen.Close();
		}
	}
}

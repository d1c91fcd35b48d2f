/*
 * Plays a celebration for five special poker results. shootWin picks the matching object, and
 * shootWinAux activates it and runs a tween chain on its z position. The chain is a 0.15 s delay,
 * a 1.5 s move to z 500 with the whoosh and coin sounds, 0.6 s to 600, 0.6 s back to 500 and a 0.3
 * s delay. When the chain completes, an endless pulse coroutine and the sparks controller start.
 * onClose runs the registered callback, stops the tweens and detaches the particles. It then hands
 * the final Screen.Close to the sparks controller when sparks are running, or closes at once.
 */
using UnityEngine;
using System;
using System.Collections;

namespace MelriRia
{
	[RequireComponent (typeof(Screen))]
	public class VideoPokerSpecialWinXP : MonoBehaviour 
	{
		private GameObject m_winSprite;
		public GameObject m_royalFlush;
		public GameObject m_straightFlush;
		public GameObject m_fourOfAKind;
		public GameObject m_wildRoyalFlush;
		public GameObject m_fourDueces;
		public tk2dUIItem m_closeButton;

		private GoTweenChain m_tweenChain;
		private GoTweenFlow m_tweenFlowSparks;
		/// <summary>
		/// Set by onClose so that a chain finishing after the user closed starts neither the pulse
		/// nor the sparks.
		/// </summary>
		private bool m_disableCoroutine;

		public GameObject atmosphereParticleEffect = null;
		/// <summary>
		/// True once sparks are running; onClose then leaves the final close to the sparks
		/// controller.
		/// </summary>
		private bool m_isSparkActive = false;

		public AudioClip m_whooseSound;

		public AudioClip m_coinsSound;
		
		private void Awake()
		{
			m_closeButton.OnClick += onClose;
		}

		/// <summary>
		/// Results other than these five leave m_winSprite unchanged and start no animation.
		/// </summary>
		public void shootWin(ePokerResult result)
		{		
			if(result == ePokerResult.POKER_RESULT_FOUROFAKIND)
			{
				m_winSprite = m_fourOfAKind;
				shootWinAux(); 
			}
			else if(result == ePokerResult.POKER_RESULT_ROYALFLUSH)
			{
				m_winSprite = m_royalFlush;
				shootWinAux();
			}
			else if(result == ePokerResult.POKER_RESULT_STRAIGHTFLUSH)
			{
				m_winSprite = m_straightFlush;
				shootWinAux();
			}
			else if(result == ePokerResult.POKER_RESULT_WILDROYALFLUSH)
			{
				m_winSprite = m_wildRoyalFlush;
				shootWinAux();
			}
			else if(result == ePokerResult.POKER_RESULT_FOURDUCES)
			{
				m_winSprite = m_fourDueces;
				shootWinAux();
			}
		}

		private void shootWinAux()
		{
			m_winSprite.SetActive(true);
			m_tweenChain = new GoTweenChain();
			
			m_tweenChain.setOnCompleteHandler((Tween) => 
			                                  { 
				                                  if(!m_disableCoroutine)
				                                  { 
					                                  StartCoroutine(scale());
					                                  m_winSprite.GetComponent<VideoPokerSpecialXPSparksController>().play();
					                                  // close is subscribed so that the sparks
					                                  // controller's m_notifyClose ends in Screen.Close.
					                                  m_winSprite.GetComponent<VideoPokerSpecialXPSparksController>().m_notifyClose += close;
					                                  m_isSparkActive = true;
				                                  }
			                                  });

			m_tweenChain.appendDelay(.15f);

			// Only z changes; x and y are read from the current position while the chain is built.
			// The whoosh plays when this tween starts and the coin sound when it ends.
			GoTween v = m_winSprite.transform.positionTo(1.5f, new Vector3(m_winSprite.transform.position.x, m_winSprite.transform.position.y, 500), false);
			v.setOnInitHandler((Tween) => { 
				if (m_whooseSound != null) 
				{
					SoundManager.sharedManager().playEffectAndDestroy(m_whooseSound);
				}
			});
			v.setOnCompleteHandler((Tween) => { 
				if (m_coinsSound != null) 
				{
					SoundManager.sharedManager().playEffectAndDestroy(m_coinsSound);
				}
			});

			m_tweenChain.append(v);
			m_tweenChain.append(m_winSprite.transform.positionTo(0.6f, new Vector3(m_winSprite.transform.position.x, m_winSprite.transform.position.y, 600), false));
			m_tweenChain.append(m_winSprite.transform.positionTo(0.6f, new Vector3(m_winSprite.transform.position.x, m_winSprite.transform.position.y, 500), false));
			m_tweenChain.appendDelay(0.3f);
			m_tweenChain.play();


		}

		private Action m_onClose;
		/// <summary>
		/// Replaces any earlier callback; onClose invokes it without a null check, so it must be
		/// set before the close button can be pressed.
		/// </summary>
		public void registerToOnClose(Action close)
		{
			m_onClose = close;
		}

		private void onClose()
		{
			m_onClose();
			m_disableCoroutine = true;
			Go.killAllTweensWithTarget(m_tweenChain);
			if (atmosphereParticleEffect != null)
			{
				atmosphereParticleEffect.GetComponent<ParticleSystem>().Stop();
				// Detaching keeps the stopped particles in the scene after this object is hidden
				// or closed.
				atmosphereParticleEffect.transform.parent = null;
			}
			
			if(m_isSparkActive)
			{
				m_winSprite.GetComponent<VideoPokerSpecialXPSparksController>().m_canClose = true;
				// Deactivating this object stops the scale coroutine, and closing then waits for
				// the sparks controller's notification.
				gameObject.SetActive(false);
			}
			else
			{
				close();
			}
		}

		private void close()
		{
			GetComponent<Screen>().Close();
		}

		IEnumerator scale()
		{
			float duration = 2.5f;

			while(true)
			{
				GoTweenChain tweenChain = new GoTweenChain();
				tweenChain.append(m_winSprite.transform.positionTo(duration, new Vector3(m_winSprite.transform.position.x, m_winSprite.transform.position.y, 550), false));
				tweenChain.append(m_winSprite.transform.positionTo(duration, new Vector3(m_winSprite.transform.position.x, m_winSprite.transform.position.y, 500), false));
				tweenChain.play();

				// Waits for both legs (2 × 2.5 = 5 s) before building the next chain, so pulses do
				// not overlap; the loop ends only when the coroutine is stopped.
				yield return new WaitForSeconds(2*duration);
			}
		}
		
		void OnDestroy()
		{
			atmosphereParticleEffect = null;
			m_closeButton.OnClick -= onClose;
		}
	}
}

/*
 * Shows a locked-machine tooltip over a theme sprite. The sprite turns gray and the tooltip fades
 * in, then both return to normal after a hold. init must run before Show, since Show tweens
 * m_ThemeSprite and restores the color that init saved. m_IsAnimated blocks overlapping Show calls
 * until the tween flow completes, and OnDestroy tears the flow down. SetLockLayer writes a
 * requirement text only for LEVEL or BALANCE lock types.
 */
using UnityEngine;
using TMPro;

namespace MelriRia
{
	public class CleopatraSlotsLobbyMachineLockLayer : MonoBehaviour {

		public TextMeshPro textComponent;
		public ePandaLockType lockType;
		GoTweenFlow tweenFlow;

		[SerializeField]
		private TextMeshPro m_lockedToolTipText;
		tk2dSprite m_ThemeSprite;
		bool m_IsAnimated = false;
		Color m_OriginalSpriteColor;

		void Awake()
		{
			// The tooltip starts fully transparent, so the first Show fades it in from zero alpha.
			m_lockedToolTipText.color = new Color(m_lockedToolTipText.color.r, m_lockedToolTipText.color.g, m_lockedToolTipText.color.b, 0.0f);
			m_lockedToolTipText.color = new Color(m_lockedToolTipText.color.r, m_lockedToolTipText.color.g, m_lockedToolTipText.color.b, 0.0f);
		}

		public void init(tk2dSprite m_themeSprite)
		{
			m_ThemeSprite = m_themeSprite;
			// Saves the starting color, which restoreColorTween later returns the sprite to.
			m_OriginalSpriteColor = new Color(m_themeSprite.color.r, m_themeSprite.color.g, m_themeSprite.color.b, m_themeSprite.color.a);
		}

		public void Show(StageRequirements RequirementsForStage)
		{
			if (m_IsAnimated)
			{
				// A Show call during the running animation is ignored rather than restarted.
				return;
			}
			m_IsAnimated = true;

			string LockedToolTipString = getLockedToolTipString(RequirementsForStage);

			m_lockedToolTipText.gameObject.SetActive(true);
			m_lockedToolTipText.text = LockedToolTipString;
			tweenFlow = new GoTweenFlow();
			Go.to(m_ThemeSprite, 0.7f, new GoTweenConfig().colorProp("color", Color.gray, false));
			GoTween grayTween = new GoTween(m_ThemeSprite, 0.7f, new GoTweenConfig().colorProp("color", Color.gray, false), null);
			GoTween fadeInTween = GoKitExtensions.Fade(m_lockedToolTipText, 0.7f, 1f);
			GoTween restoreColorTween = new GoTween(m_ThemeSprite, 0.5f, new GoTweenConfig().colorProp("color", m_OriginalSpriteColor, false), null);
			GoTween fadeOutTween = GoKitExtensions.Fade(m_lockedToolTipText, 0.5f, 0f);
			// Timeline: at 0 s the gray tween and the fade-in run for 0.7 s. At 2 s the restore
			// tween and the fade-out run for 0.5 s, so the whole flow ends at 2.5 s.
			tweenFlow.insert(0f, grayTween);
			tweenFlow.insert(0f, fadeInTween);
			tweenFlow.insert(2f, restoreColorTween);
			tweenFlow.insert(2f, fadeOutTween);
			tweenFlow.setOnCompleteHandler((t) =>
			{
				m_IsAnimated = false;
				if (m_lockedToolTipText.gameObject.activeInHierarchy)
				{
					m_lockedToolTipText.gameObject.SetActive(false);
				}
			});
			tweenFlow.play();
		}

		private string getLockedToolTipString(StageRequirements RequirementsForStage)
		{
			string lockedToolTipString = string.Empty;

			// Balance is checked second, so when both requirements are set the balance message
			// replaces the level one. When both are zero the result is an empty string.
			if (0 < RequirementsForStage.requiredLevel)
			{
				lockedToolTipString = "UNLOCKS AT LEVEL " + RequirementsForStage.requiredLevel;
			}
			if (0 < RequirementsForStage.requiredBalance)
			{
				lockedToolTipString = "UNLOCKS AT BALANCE OF " + Tools.getNumericFormatString(RequirementsForStage.requiredBalance);
			}

			return lockedToolTipString;
		}

		public void SetLockLayer (string requirement)
		{
			if (lockType == ePandaLockType.LEVEL || lockType == ePandaLockType.BALANCE) {
				// Text is written only when a text component is assigned; otherwise the call does
				// nothing.
				if(textComponent != null)
				{
					textComponent.text = requirement;
				}
			}
		}

		private void OnDestroy()
		{
			if(tweenFlow != null)
			{
				tweenFlow.destroy();
			}
		}
	}
}

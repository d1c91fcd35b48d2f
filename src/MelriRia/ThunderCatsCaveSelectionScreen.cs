/*
 * Runs a pick-a-cave bonus screen. The intro animation is held for 0.7 seconds, then plays with a
 * transition sound, and the four cave buttons unlock only when its animation-end event fires. A
 * click plays a sound, locks the buttons and runs a coroutine that fades the chosen cave and
 * reveals the feature symbol set up by Construct. The coroutine then closes the screen and hands
 * control back through the stored completion callback. Construct must run before any click, or the
 * symbol name and callback are unset.
 */
using System;
using MelriRia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class ThunderCatsCaveSelectionScreen : MonoBehaviour, IScatterWinScreen
	{
		[SerializeField] private tk2dUIItem m_GreenCaveButton;
		[SerializeField] private tk2dUIItem m_PurpleCaveButton;
		[SerializeField] private tk2dUIItem m_RedCaveButton;
		[SerializeField] private tk2dUIItem m_YellowCaveButton;
		[SerializeField] private ThunderCatsAnimationFunctions thunderCatsAnimationFunctions;
		[SerializeField] private Animator m_Animator;
		[SerializeField] private tk2dSprite m_SymbolSprite;
		[SerializeField] AudioClip m_CaveTransition;
		[SerializeField] AudioClip m_CaveSelected;
		[SerializeField] AudioClip m_SymbolReveal;
	
		private Action m_OnComplete;
		private Screen m_Screen;
		private string m_SpriteName;

		private void Awake()
		{
			// The symbol starts at zero scale so it stays invisible until the reveal coroutine
			// scales it to one.
			m_SymbolSprite.transform.localScale = Vector3.zero;
			m_GreenCaveButton.OnClickUIItem += m_OnCaveButtonClicked;
			m_PurpleCaveButton.OnClickUIItem += m_OnCaveButtonClicked;
			m_RedCaveButton.OnClickUIItem += m_OnCaveButtonClicked;
			m_YellowCaveButton.OnClickUIItem += m_OnCaveButtonClicked;
			setButtonStatus(false);
			m_Screen = GetComponent<Screen>();
			thunderCatsAnimationFunctions.onAnimationEnded += onAnimationEnded; 
			// The animator is frozen here and released by Start after 0.7 seconds. The buttons
			// stay disabled until the animator's end event reaches onAnimationEnded.
			m_Animator.speed = 0;
		}

		private IEnumerator Start()
		{
			yield return new WaitForSeconds(0.7f);
			m_Animator.speed = 1;
			SoundManager.sharedManager().playEffect(m_CaveTransition);

		}
		private void onAnimationEnded()
		{
			setButtonStatus(true);
		}
		
		private void setButtonStatus(bool status)
		{
			m_GreenCaveButton.enabled = status;
			m_PurpleCaveButton.enabled = status;
			m_RedCaveButton.enabled = status;
			m_YellowCaveButton.enabled = status;
		}
		
		private void m_OnCaveButtonClicked(tk2dUIItem button)
		{
			SoundManager.sharedManager().playEffect(m_CaveSelected);
			// Disabling all four buttons at once stops a second click from starting another
			// reveal.
			setButtonStatus(false);
			StartCoroutine(playCaveAniamtionCoroutine(button));
		}
		
		private IEnumerator playCaveAniamtionCoroutine(tk2dUIItem button)
		{
			SpriteRenderer sprite = button.GetComponent<SpriteRenderer>();
			Go.addTween(sprite.Fade(1f, 1f));
			// The 1.5-second wait covers the one-second fade of the clicked cave before the symbol
			// appears.
			yield return new WaitForSeconds(1.5f);
			SoundManager.sharedManager().playEffect(m_SymbolReveal);
			m_SymbolSprite.SetSprite(m_SpriteName);
			GoTween scaleTween = m_SymbolSprite.transform.scaleTo(0.5f, Vector3.one);
			scaleTween.easeType = GoEaseType.SineIn;
			Go.addTween(scaleTween);
			yield return new WaitForSeconds (2);
			// The spin sound and the completion callback run only after the screen has finished
			// closing.
			m_Screen.Close(() =>
				{
					SoundManager.sharedManager().playSpinSound();
					if (m_OnComplete != null)
						m_OnComplete();
				});
		}

		public void Construct(MachineSettings machineSettings, IWin win, Action onComplete)
		{
			// Takes the first result entry typed THUNDERCAT_DATA. The as-cast yields null if that
			// entry is not that class, in which case m_SpriteName is left as it was. Otherwise the
			// first sprite name of the feature symbol is used.
			var thunderCatsData = win.SideExperienceResultData.Find(x => x.type == SideExperienceDataType.THUNDERCAT_DATA) as ThunderCatSideExperienceResultData;
			if (thunderCatsData != null)
				m_SpriteName = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(thunderCatsData.FeatureSymbol)[0];
			m_OnComplete = onComplete;
			
		}

	}
}

/*
 * Shows the challenge-complete popup with a medal, the stage name, the stage number and the
 * formatted win amount, and reports back when the player closes it. Create instantiates the
 * prefab, and Unity runs Awake during that instantiation, so the text components are resolved
 * before Construct writes into them. Awake also stops the spin sound and plays the screen's sound
 * effect. Start then runs the medal scale-in, and the close button runs the stored callback before
 * the screen closes.
 */
using UnityEngine;
using System;

namespace MelriRia {
public class ChallengeCompleteScreen : MonoBehaviour {

		public GameObject m_StageNameTextObject;
		public GameObject m_StageNumberTextObject;
		public GameObject m_WinAmountTextObject;
		public tk2dUIItem m_CloseButton;
		public tk2dSprite m_Medal;
		public AudioClip m_ChallengeCompleteScreenEffect;
		public AudioClip m_StarAnimationEffect;

		private ITextComponent m_StageNameText;
		private ITextComponent m_StageNumberText;
		private ITextComponent m_WinAmountText;

		private Screen m_screen;
		private Action m_onComplete;

		/// <summary>
		/// Loads the prefab under requestTag so it is tracked with that request, instantiates it
		/// and fills it in. The caller gets the component back, not the GameObject.
		/// </summary>
		public static ChallengeCompleteScreen Create(eChallengeRewardType challengeType, string stageName, string stageNumber, long winAmount, string requestTag, Action onComplete) {
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("ChallengeCompleteScreen", requestTag);
			GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
			ChallengeCompleteScreen challengeCompleteScreen = obj.GetComponent<ChallengeCompleteScreen>();
			challengeCompleteScreen.Construct(challengeType, stageName, stageNumber, winAmount,onComplete);
			return challengeCompleteScreen;
		}

		/// <summary>
		/// Depends on Awake having run first, because the three text fields are null until then.
		/// The medal sprite is chosen by the reward type's enum name, so each enum value needs a
		/// sprite with exactly that name.
		/// </summary>
		public void Construct(eChallengeRewardType challengeType, string stageName, string stageNumber, long winAmount, Action onComplete) {
			m_Medal.SetSprite(challengeType.ToString());
			m_StageNameText.text = stageName;
			m_StageNumberText.text = stageNumber;
			m_WinAmountText.text = Tools.getNumericFormatString(winAmount);
			m_onComplete = onComplete;
		}

		private void Awake() {
			m_StageNameText = m_StageNameTextObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
			m_StageNumberText = m_StageNumberTextObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
			m_WinAmountText = m_WinAmountTextObject.GetComponent(typeof(ITextComponent)) as ITextComponent;

			m_CloseButton.OnClick += onCloseButton;
			m_screen = GetComponent<Screen>();
			SoundManager.sharedManager().stopSpinSound();
			SoundManager.sharedManager().playEffect(m_ChallengeCompleteScreenEffect, null);
		}

		private void Start() {
			playMedalAnimation();
		}

		/// <summary>
		/// Starts the medal at zero scale and grows it to full size over one second with an ExpoIn
		/// ease, so most of the growth comes at the end. The star effect plays only when the tween
		/// completes.
		/// </summary>
		private void playMedalAnimation() {
			m_Medal.transform.localScale = Vector3.zero;
			GoTween tween =  m_Medal.transform.scaleTo(1f, Vector3.one);
			tween.easeType = GoEaseType.ExpoIn;
			tween.setOnCompleteHandler((t) => {
				SoundManager.sharedManager().playEffect(m_StarAnimationEffect, null);
			});
			Go.addTween(tween);
		}

		/// <summary>
		/// The callback runs before Close, so it still sees the screen open. A null callback is
		/// skipped and the screen still closes.
		/// </summary>
		private void onCloseButton() {
			if (m_onComplete != null) {
				m_onComplete ();
			}
			m_screen.Close();
		}

    }
}

/*
 * Runs a screen where the player picks one of four aliens. SetupScreen prepares the win text and
 * the completion callback. A click on any alien starts a coroutine that removes the other aliens
 * and slides the chosen one. It then shows the win text, and three seconds later it closes the
 * screen and calls the caller's callback. SetupScreen must run before any click, because the
 * coroutine ends by calling the callback it stores.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public class PandaAlienPickingScreen : MonoBehaviour
	{
		public tk2dUIItem[] aliens;
		public GameObject glowAnimation;
		public GameObject winTextObj;
		public GameObject plusSign;
		public ITextComponent winTextText;
		public AudioClip m_PickedAlienSound;
		public AudioClip m_WinDisplayEffect;

		public float ALIEN_SLIDE_ANIMATION_DURATION = 0.5f;
		public float ALIEN_SCALE_ANIMATION_DURATION = 0.25f;

		private Screen m_Screen;
		private Action m_OnComplete;

		public void SetupScreen(RewardOnTriggerSideExperience.RewardItem reward, long rewardAmount, Action onComplete)
		{
			// The plus sign starts hidden, and getWinText turns it on again only for
			// bet-multiplier and respin rewards.
			plusSign.SetActive(false);
			winTextText.text      = getWinText(reward, rewardAmount);
			winTextText.transform.localScale = Vector3.zero;
			winTextText.gameObject.SetActive(false);
			// The screen closes first, then the caller is notified.
			m_OnComplete = () => {
				m_Screen.Close();
				onComplete();
			};
		}

		private void Awake()
		{
			// Click handlers are wired to the first four entries by fixed index, so the array
			// needs at least four aliens.
			aliens[0].OnClick += Alien1OnClick;
			aliens[1].OnClick += Alien2OnClick;
			aliens[2].OnClick += Alien3OnClick;
			aliens[3].OnClick += Alien4OnClick;

			m_Screen = GetComponent<Screen>();

			glowAnimation.SetActive(false);

			// SetupScreen uses this reference, so Awake must have run before SetupScreen is
			// called.
			winTextText = winTextObj.GetComponent<ITextComponent>();
			winTextText.transform.localScale = Vector3.zero;
		}

		private void Alien4OnClick()
		{
			StartCoroutine(AlienPickedAnimation(3));
		}

		private void Alien3OnClick()
		{
			StartCoroutine(AlienPickedAnimation(2));
		}

		private void Alien2OnClick()
		{
			StartCoroutine(AlienPickedAnimation(1));
		}

		private void Alien1OnClick()
		{
			StartCoroutine(AlienPickedAnimation(0));
		}

		private IEnumerator AlienPickedAnimation(int alienIndex)
		{
			SoundManager.sharedManager().playEffect(m_PickedAlienSound);
			for (int i = 0; i < aliens.Length; ++i)
			{
				aliens[i].enabled = false; // won't have to worry about clicking more aliens

				if (i != alienIndex) // not the chosen one
				{
					aliens[i].transform.scaleTo(ALIEN_SCALE_ANIMATION_DURATION, Vector3.zero);
				}
				else // did the player choose this one?
				{
					glowAnimation.SetActive(true);
					glowAnimation.transform.SetParent(aliens[i].transform);
					// The glow sits 0.01 further in z than the chosen alien and moves with it once
					// reparented.
					glowAnimation.transform.position = aliens[i].transform.position + new Vector3(0, 0, 0.01f);
					// The chosen alien moves to the first alien's spot, 0.1 nearer in z. Picking
					// alien 0 therefore moves it only in z.
					aliens[i].transform.positionTo(ALIEN_SLIDE_ANIMATION_DURATION, aliens[0].transform.position - new Vector3(0, 0, 0.1f));
				}
			}

			// With the default 0.5 slide time, this waits 1 second before the win text appears.
			yield return new WaitForSeconds(ALIEN_SLIDE_ANIMATION_DURATION + 0.5f);

			SoundManager.sharedManager().playEffect(m_WinDisplayEffect);
			winTextText.gameObject.SetActive(true);
			winTextText.gameObject.transform.scaleTo(0.5f, Vector3.one);

			yield return new WaitForSeconds(3);

			m_OnComplete();
		}

		private string getWinText(RewardOnTriggerSideExperience.RewardItem reward, long rewardAmount)
		{
			string text = null;

			switch (reward.type)
			{
			case RewardOnTriggerSideExperience.RewardType.BET_MULTIPLIER:
				plusSign.SetActive(true);
				text = string.Format("{0}\nCOINS WON!", Tools.getNumericFormatString(rewardAmount));
				break;

			case RewardOnTriggerSideExperience.RewardType.RESPINS:
				plusSign.SetActive(true);
				text = string.Format("{0}\nRESPINS!", reward.Value);
				break;

			case RewardOnTriggerSideExperience.RewardType.WIN_MULTIPLIER:
				text = string.Format("X{0}\nWIN MULTIPLIER!", reward.Value);
				break;
			}

			// Any reward type not listed leaves the text null.
			return text;
		}
	}
}

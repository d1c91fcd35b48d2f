/*
 * Runs a first-time tutorial of tooltips over the machine GUI, in the order spin, level, bet, coin
 * store, lobby, then the completion callback. Each tooltip is placed at a GUI element's position
 * plus an offset, fades in over 0.5 s, and on close fades out, hides and starts the next step.
 * m_CurrentToolTip records the current step, and the m_CanClose flags, set when a fade-in
 * finishes, decide whether a spin click advances past it. A max-bet tooltip is a side branch shown
 * once, on a max-bet press or a bet-up press while the toggle is disabled, and is dismissed on a
 * timer or by spin or bet presses. SetupAnimator starts the sequence.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public class VegasFirstTimeExperienceAnimator : MonoBehaviour, IMachineFirstTimeExperienceAnimator
	{
		private MachineGUI m_MachineGUI;

		[SerializeField]
		private tk2dUIItem m_SpinToolTip;

		[SerializeField]
		private tk2dUIItem m_CoinStoreToolTip;

		[SerializeField]
		private tk2dUIItem m_BetToolTip;

		[SerializeField]
		private tk2dUIItem m_LevelToolTip;

		[SerializeField]
		private tk2dUIItem m_LobbyToolTip;

		[SerializeField]
		private tk2dUIItem m_MaxBetToolTip;

		private tk2dUIItem m_CurrentToolTip;

		/// <summary>
		/// m_MaxBetClicked limits the max-bet branch to one run; m_MaxBetFadedIn becomes true once
		/// that tooltip has fully faded in, and only then do spin or bet presses close it.
		/// </summary>
		private bool m_MaxBetClicked;
		private bool m_MaxBetFadedIn;

		/// <summary>
		/// Each flag is set in its tooltip's fade-in callback; until then onSpinClicked still fades
		/// that tooltip out but passes no next step, so the sequence does not advance.
		/// </summary>
		private bool m_CanCloseLevelToolTip;
		private bool m_CanCloseLobbyToolTip;
		private bool m_CanCloseCoinStoreToolTip;
		private bool m_CanCloseBetToolTip;

		/// <summary>
		/// Cleared while the store step waits out the max-bet tooltip; showLobbyToolTip returns
		/// without doing anything while it is false.
		/// </summary>
		private bool m_ShouldShowLobbyToolTip = true;

		private Action m_OnComplete;

		private void Awake()
		{
			// Every tooltip starts inactive, which showToolTip's isActiveAndEnabled early return
			// relies on.
			m_SpinToolTip.gameObject.SetActive(false);
			m_CoinStoreToolTip.gameObject.SetActive(false);
			m_BetToolTip.gameObject.SetActive(false);
			m_LevelToolTip.gameObject.SetActive(false);
			m_LobbyToolTip.gameObject.SetActive(false);
			m_MaxBetToolTip.gameObject.SetActive(false);
		}

		public void SetupAnimator(MachineGUI machineGUI, string machineTag, Action onComplete)
		{
			m_MachineGUI = machineGUI;
			// Both spin controls route to onSpinClicked, which decides whether the current step
			// advances.
			m_MachineGUI.spinButton.UIButton.OnClick += onSpinClicked; 
			m_MachineGUI.reelsSpinButton.OnClick += onSpinClicked;

			showSpinToolTip();

			m_MachineGUI.maxBetToggleButton.OnClick += OnMaxBetPreesed;
			m_MachineGUI.onBetUpPressed += OnBetUpPreesed;

			m_OnComplete = onComplete;
		}

		private void OnMaxBetPreesed()
		{
			if (m_MaxBetClicked) 
				return;

			m_MaxBetClicked = true;

			showMaxBetToolTip();
		}

		private void OnBetUpPreesed()
		{
			if (m_MaxBetClicked) 
				return;

			// A bet-up press starts the max-bet branch only while the max-bet toggle is disabled.
			if (m_MachineGUI.maxBetToggleButton.enabled == false)
			{
				m_MaxBetClicked = true;

				showMaxBetToolTip();
			}
		}

		private void onToolTipClicked(tk2dUIItem UIItem, Action onComplete)
		{
			if (UIItem == null)
				return;

			// Disabling the item stops further clicks during the fade; the object is deactivated
			// only when the 0.5 s fade to alpha 0 completes, but onComplete runs immediately, not
			// after the fade.
			UIItem.enabled = false;

			GoTween tween = UIItem.gameObject.GetComponent<SpriteRenderer>().Fade(0.5f, 0);
			tween.setOnCompleteHandler(t =>
			{
				UIItem.gameObject.SetActive(false);
			});
			Go.addTween(tween);

			if (onComplete != null)
				onComplete();
		}

		private void showToolTip(tk2dUIItem UIItem, Vector3 relativeItemPos, Vector3 offset, Action onComplete, Action onFadeIn = null)
		{
			// An already visible tooltip is left as it is, so a repeated call neither restarts its
			// fade nor moves it.
			if (UIItem.isActiveAndEnabled)
				return;

			UIItem.gameObject.SetActive(true);


			SpriteRenderer renderer = UIItem.gameObject.GetComponent<SpriteRenderer>();
			// Alpha is forced to 0 first so the fade always runs from transparent to opaque.
			renderer.color = new Color(renderer.color.r, renderer.color.g, renderer.color.b, 0);
			GoTween tween = renderer.Fade(0.5f, 1);

			tween.setOnCompleteHandler(t =>
			{
				if (onFadeIn != null)
					onFadeIn();
			});

			Go.addTween(tween);
			// Clicking the tooltip itself closes it and runs the step's onComplete, just as
			// onSpinClicked would.
			UIItem.OnClickUIItem += (tk2dUIItem ui) => 
			{
				onToolTipClicked(ui, onComplete);
			};

			UIItem.transform.position = relativeItemPos + offset;
		}

		private void onSpinClicked()
		{
			if (m_CurrentToolTip == null)
				return;
			
			Action nextStep = null;
			// Maps the current tooltip to the step after it; the spin tooltip needs no flag, while
			// the others advance only once their fade-in has finished.
			if (m_CurrentToolTip == m_SpinToolTip)
				nextStep = showLevelToolTip;
			else if (m_CurrentToolTip == m_CoinStoreToolTip && m_CanCloseCoinStoreToolTip)
				nextStep = showLobbyToolTip;
			else if (m_CurrentToolTip == m_BetToolTip && m_CanCloseBetToolTip)
				nextStep = showStoreToolTip;
			else if (m_CurrentToolTip == m_LevelToolTip && m_CanCloseLevelToolTip)
				nextStep = showBetToolTip;
			else if (m_CurrentToolTip == m_LobbyToolTip && m_CanCloseLobbyToolTip)
				nextStep = onFirstTimeExperienceComplete;

			onToolTipClicked(m_CurrentToolTip, nextStep);

			// A faded-in max-bet tooltip is closed by any spin click as well.
			if (m_MaxBetToolTip.isActiveAndEnabled && m_MaxBetFadedIn)
			{
				onToolTipClicked(m_MaxBetToolTip, null);
			}


		}

		private void showSpinToolTip()
		{
			m_CurrentToolTip = m_SpinToolTip;

			showToolTip(m_SpinToolTip, m_MachineGUI.spinButton.transform.position,
				new Vector3(-150f, 120f, -1f), showLevelToolTip);
		}

		private void showMaxBetToolTip()
		{
			// While the spin tooltip is up, it is closed in favour of the max-bet tooltip, and 4 s
			// later the level step begins; showToolTipCoroutine closes the max-bet tooltip again
			// after its callback if it is still active.
			if (m_SpinToolTip.isActiveAndEnabled)
			{
				onToolTipClicked(m_SpinToolTip, () =>
					{
						showToolTip(m_MaxBetToolTip, m_MachineGUI.maxBetToggleButton.transform.position,
							new Vector3(-30, 105f, -1f), null, () =>
							{
								m_MaxBetFadedIn = true;
							});

						StartCoroutine(showToolTipCoroutine(4,() =>
						{
							if (m_MaxBetToolTip.isActiveAndEnabled)
							{
								onToolTipClicked(m_MaxBetToolTip, null);
							}
    						showLevelToolTip();
						}));
					});
			}
			else
			{
				// Otherwise a bet change closes the faded-in max-bet tooltip, and the 4 s
				// coroutine with no callback closes it if nothing else has.
				m_MachineGUI.onBetUpPressed += onBetPressed ;
				m_MachineGUI.onBetDownPressed += onBetPressed;

				showToolTip(m_MaxBetToolTip, m_MachineGUI.maxBetToggleButton.transform.position,
					new Vector3(-30, 105f, -1f), null, () =>
					{
						m_MaxBetFadedIn = true;
					});
				
				StartCoroutine(showToolTipCoroutine(4,null));

			}

		}

		private void showLevelToolTip()
		{
			// Each step waits 1 s before its tooltip appears.
			StartCoroutine(showToolTipCoroutine(1,() =>
			{
				m_CurrentToolTip = m_LevelToolTip;
				showToolTip(m_LevelToolTip, m_MachineGUI.levelLabelObject.transform.position,
				            new Vector3(45, -73, -1f), showBetToolTip, () =>
					{
						m_CanCloseLevelToolTip = true;
					});

			})); 	
		}

		private void showStoreToolTip()
		{
			// Bet presses stop driving the sequence once the store step begins.
			m_MachineGUI.onBetUpPressed -= onBetPressed;
			m_MachineGUI.onBetDownPressed -= onBetPressed;
			m_CurrentToolTip = m_CoinStoreToolTip;

			// If the max-bet tooltip is still visible, the store tooltip is held back 5 s, during
			// which m_CurrentToolTip is already the store but its close flag is unset.
			if (m_MaxBetToolTip.isActiveAndEnabled)
			{
				m_ShouldShowLobbyToolTip = false;
				StartCoroutine(showToolTipCoroutine(5,() =>
				                                       {
						if (m_MaxBetToolTip.isActiveAndEnabled)
						{
							onToolTipClicked(m_MaxBetToolTip, null);
						}
						m_ShouldShowLobbyToolTip = true;

						showToolTip(m_CoinStoreToolTip, m_MachineGUI.openStoreButton.transform.position,
						            new Vector3(0, -92f, -1f), showLobbyToolTip, () =>
						                                             {
								m_CanCloseCoinStoreToolTip = true;
							});

						// Pressing the real store button closes the store tooltip and moves to the
						// lobby step.
						m_MachineGUI.openStoreButton.OnClick += onCoinStorePressed;
					}));
			}
			else
			{
				StartCoroutine(showToolTipCoroutine(1,() =>
				                                       {
					showToolTip(m_CoinStoreToolTip, m_MachineGUI.openStoreButton.transform.position,
					            new Vector3(0, -92f, -1f), showLobbyToolTip, () =>
					                                             {
							m_CanCloseCoinStoreToolTip = true;
						});

					m_MachineGUI.openStoreButton.OnClick += onCoinStorePressed;
				}));	
			}
		}

		/// <summary>
		/// Waits duration seconds, runs onComplete, then closes the max-bet tooltip if it is still
		/// active, so every timed step also clears that tooltip.
		/// </summary>
		private IEnumerator showToolTipCoroutine(float duration, Action onComplete)
		{
			yield return new WaitForSeconds(duration);

			if (onComplete != null)
				onComplete();

			if (m_MaxBetToolTip.isActiveAndEnabled)
			{
				onToolTipClicked(m_MaxBetToolTip, null);
			}

		}

		private void showBetToolTip()
		{
			StartCoroutine(showToolTipCoroutine(1,() =>
			{
				m_CurrentToolTip = m_BetToolTip;
				showToolTip(m_BetToolTip, m_MachineGUI.totalBetLabelObject.transform.position,
				            new Vector3(0, 85f, -1f), showStoreToolTip, () =>
				                                                 {
						m_CanCloseBetToolTip = true;
					});

				// During the bet step, a bet up or down press closes the bet tooltip and moves to
				// the store step through onBetPressed.
				m_MachineGUI.onBetUpPressed += onBetPressed;
				m_MachineGUI.onBetDownPressed += onBetPressed;
			})); 	
		}

		private void showLobbyToolTip()
		{
			if (!m_ShouldShowLobbyToolTip) return;

			StartCoroutine(showToolTipCoroutine(1,() =>
			                                       {

				// The store button stops advancing the sequence once the lobby step is showing.
				m_MachineGUI.openStoreButton.OnClick -= onCoinStorePressed;
				m_CurrentToolTip = m_LobbyToolTip;
				showToolTip(m_LobbyToolTip, m_MachineGUI.moreGamesButton.transform.position,
				            new Vector3(210, -70f, -1f), onFirstTimeExperienceComplete, () =>
					{
						m_CanCloseLobbyToolTip = true;
					});
			})); 	
		}

		private void onFirstTimeExperienceComplete()
		{
			// With no current tooltip, later spin clicks return straight away.
			m_CurrentToolTip = null;

			if (m_OnComplete != null)
				m_OnComplete();
		}

		private void onBetPressed()
		{
			if (m_BetToolTip.isActiveAndEnabled)
			{
				onToolTipClicked(m_BetToolTip, showStoreToolTip);
			}

			if (m_MaxBetToolTip.isActiveAndEnabled && m_MaxBetFadedIn)
			{
				onToolTipClicked(m_MaxBetToolTip, null);
			}
		}

		private void onCoinStorePressed()
		{
			onToolTipClicked(m_CoinStoreToolTip, showLobbyToolTip);
		}

	}
}

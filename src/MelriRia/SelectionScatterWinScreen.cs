/*
 * Shows a scatter-win screen whose buttons each grant a set number of free spins. Construct stores
 * the win and callback, wires button i to entry i of the odds-table free-spin definitions and
 * stops the spin sound. The first click records the choice, disables all buttons and closes the
 * screen. The screen's close handler then restarts the spin sound and calls the callback.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class SelectionScatterWinScreen : MonoBehaviour, IScatterWinScreen
	{
		[SerializeField]
		private tk2dUIItem[] m_Buttons;

		private bool m_Picked;
		private ScatterWin m_Win;
		private Action m_OnComplete;

		private void Awake()
		{
		}

		private void Start()
		{
		}

		private void onBtnClick (int freeSpins)
		{
			// Only the first click counts; any later click does nothing.
			if (!m_Picked)
			{
				m_Picked = true;
				m_Win.AdditionalFreeSpins = freeSpins;

				for (int i = 0; i < m_Buttons.Length; ++i)
				{
					m_Buttons[i].enabled = false;
				}

				Screen screen = GetComponent<Screen>();
				screen.onClose +=
					(Screen _screen) => {
						SoundManager.sharedManager().playSpinSound();
						m_OnComplete();
					};

				GetComponent<Screen>().Close();
			}
		}

		#region IScatterWinScreen implementation

		public void Construct (MachineSettings machineSettings, IWin win, Action onComplete)
		{
			m_Win = (ScatterWin)win;
			// The win amount is truncated to an int, so 12.7 becomes 12.
			m_Win.DecreaseFreeSpins = (int)m_Win.getWinAmount();

			OddsTableFreeSpinsDefinition[] oddsTableFreeSpinsPairDefinitions = machineSettings.data.sideExperiencesConfiguration.oddsTableChangeForFreeSpinsSettings.oddsTableFreeSpinsPairDefinitions;
			m_OnComplete = onComplete;

			for (int i = 0; i < m_Buttons.Length; ++i)
			{
				int index = i; // needed because of lambda closure

				// Button i needs a matching definition at index i.
				m_Buttons[i].OnClick += () => onBtnClick(oddsTableFreeSpinsPairDefinitions[index].freeSpinsToTrigger);
			}

			SoundManager.sharedManager().stopSpinSound();
			SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("scatterwin_sound", machineSettings.MACHINE_TAG));
			
		}

		#endregion
	}
}

/*
 * Scatter-win pick screen with four colored buttons. Each button is worth a free-spin count taken,
 * in order, from the machine's odds-table pairs. Construct stores the win and completion callback,
 * wires the buttons and swaps the spin sound for the scatter sound. The first pick records its
 * free spins on the win, disables every button and closes the Screen. The screen's onClose handler
 * then restarts the spin sound and calls the completion callback.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class StoneStoryScatterWinScreen : MonoBehaviour, IScatterWinScreen
    {
        [SerializeField] private tk2dUIItem m_RedBtn;
        [SerializeField] private tk2dUIItem m_OrangeBtn;
        [SerializeField] private tk2dUIItem m_PurpleBtn;
        [SerializeField] private tk2dUIItem m_GreenBtn;

        /// <summary>
        /// Stops a second pick while the screen is still closing.
        /// </summary>
        private bool m_Picked;
        private ScatterWin m_Win;
        private Action m_OnComplete;

        private void Awake()
        {
        }

        private void Start()
        {
        }

        private void onBtnClick(int freeSpins)
        {
            if (!m_Picked)
            {
                m_Picked = true;
                m_Win.AdditionalFreeSpins = freeSpins;
                m_RedBtn.enabled = false;
                m_OrangeBtn.enabled = false;
                m_PurpleBtn.enabled = false;
                m_GreenBtn.enabled = false;

                Screen screen = GetComponent<Screen>();
                // Completion is hooked on onClose, so it runs after the close path finishes its
                // caller callback.
                screen.onClose += (_screen) =>
                {
                    SoundManager.sharedManager().playSpinSound();
                    m_OnComplete();
                };
                GetComponent<Screen>().Close();
            }
        }

        public void Construct(MachineSettings machineSettings, IWin win, Action onComplete)
        {
            m_Win = (ScatterWin)win;
            // Win amount holds the number of remaining scatters for the free spins
            m_Win.DecreaseFreeSpins = (int)m_Win.getWinAmount();
            // Needs at least four pairs, because the red, orange, purple and green buttons read
            // indexes 0 to 3.
            OddsTableFreeSpinsDefinition[] oddsTablePairs = machineSettings.data.sideExperiencesConfiguration.oddsTableChangeForFreeSpinsSettings.oddsTableFreeSpinsPairDefinitions;
            m_OnComplete = onComplete;
            m_RedBtn.OnClick += () =>
            {
                onBtnClick(oddsTablePairs[0].freeSpinsToTrigger);
            };
            m_OrangeBtn.OnClick += () =>
            {
                onBtnClick(oddsTablePairs[1].freeSpinsToTrigger);
            };
            m_PurpleBtn.OnClick += () =>
            {
                onBtnClick(oddsTablePairs[2].freeSpinsToTrigger);
            };
            m_GreenBtn.OnClick += () =>
            {
                onBtnClick(oddsTablePairs[3].freeSpinsToTrigger);
            };

            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("scatterwin_sound", machineSettings.MACHINE_TAG));
        }
    }
}

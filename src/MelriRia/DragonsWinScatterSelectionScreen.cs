/*
 * Scatter-win pick screen that offers three free-spin options, read from the first three feature
 * reels in the machine settings. Construct must run before Start, because it stores the win, the
 * completion callback and the machine tag that Start uses to load the scatter sound. Picking an
 * option unsubscribes all three buttons and reports the choice to analytics. It then stores that
 * option's spin count on the win, invokes the completion callback and closes the screen. Start
 * stops the spin sound while the screen is up, and closing restarts it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace MelriRia
{
    [RequireComponent(typeof(Screen))]
    public class DragonsWinScatterSelectionScreen : MonoBehaviour, IScatterWinScreen {

        //scatter pick options and their data
        public tk2dUIItem m_OptionOneButton;
        public tk2dUIItem m_OptionTwoButton;
        public tk2dUIItem m_OptionThreeButton;
        public AudioClip popupSound;
        
        // Options' free spins 
        private System.Action m_onComplete;
        private int m_optOne;
        private int m_optTwo;
        private int m_optThree;
        private ScatterWin m_win;
        private Screen screen;
        private string resourceRequestTag;
        private bool hasScatterSound;
        
        public void Construct(MachineSettings machineSettings, IWin win, System.Action onComplete)
        {
            m_win = (ScatterWin) win;
            // The win amount, cast to int, is recorded as the free spins to decrease, e.g. an
            // amount of 10 gives 10.
            m_win.DecreaseFreeSpins = (int) m_win.getWinAmount();
            // Requires at least three featureReels entries; indexes 0–2 map to options one to
            // three.
            m_optOne = machineSettings.data.sideExperiencesConfiguration.featureReels[0].freeSpins;
            m_optTwo = machineSettings.data.sideExperiencesConfiguration.featureReels[1].freeSpins;
            m_optThree = machineSettings.data.sideExperiencesConfiguration.featureReels[2].freeSpins;
            screen = GetComponent<Screen>();
            resourceRequestTag = machineSettings.MACHINE_TAG;
            hasScatterSound = machineSettings.HAS_SCATTER_SOUND;
            m_onComplete = onComplete;
        }

    	void Start () {
    		// Fetched again here, so the screen reference is set even if Construct ran before this
    		// component was ready.
    		screen = GetComponent<Screen>();
            
    		m_OptionOneButton.OnClick += this.onOptionOne;
            m_OptionTwoButton.OnClick += this.onOptionTwo;
            m_OptionThreeButton.OnClick += this.onOptionThree;
            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("scatterwin_sound", resourceRequestTag));
    	}

        private void onOptionOne()
        {
            // Unsubscribing first means a second tap during the close animation cannot pick again
            // or call onComplete twice.
            unregisterEvents();
    	    var parameters = new Dictionary<string, string>() {
    		    { "chosen_free_spins_bonus", "GREEN_DRAGON" },
    		    { "free_spins", m_optOne.ToString() }
            };
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("CHOSEN_SCATTER",parameters);
            // The chosen count is written onto the win before onComplete, so the caller already
            // sees it.
            m_win.AdditionalFreeSpins = m_optOne;
            m_onComplete();
            onClose();
        }

        private void onOptionTwo()
    	{
            unregisterEvents();
    	    var parameters = new Dictionary<string, string>() {
    		    { "chosen_free_spins_bonus", "RED_DRAGON" },
    		    { "free_spins", m_optTwo.ToString() }
            };
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("CHOSEN_SCATTER",parameters);
            m_win.AdditionalFreeSpins = m_optTwo;
            m_onComplete();
            onClose();
        }

        private void onOptionThree()
        {
            unregisterEvents();
            var parameters = new Dictionary<string, string>() {
    		    { "chosen_free_spins_bonus", "BLUE_DRAGON" },
    		    { "free_spins", m_optThree.ToString() }
            };
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("CHOSEN_SCATTER",parameters);
            m_win.AdditionalFreeSpins = m_optThree;
            m_onComplete();
            onClose();
        }

        private void onClose()
        {
            // Spin sound resumes only after the close finishes, pairing with stopSpinSound in
            // Start.
            screen.Close(() => {
                SoundManager.sharedManager().playSpinSound();
            });
        }

        private void unregisterEvents()
        {
            m_OptionOneButton.OnClick -= this.onOptionOne;
            m_OptionTwoButton.OnClick -= this.onOptionTwo;
            m_OptionThreeButton.OnClick -= this.onOptionThree;   
        }
    }
}

/*
 * Shows a jackpot win amount, swaps the spin sound for a one-shot win sound, and closes either
 * from the close button or on its own. The button is hooked up only five seconds after Start. A
 * ten-second coroutine closes the screen unless a close has already begun. Closing restores the
 * spin sound before calling OnScreenClose from the base class.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
    [RequireComponent(typeof (Screen))]
    public class JackpotWinScreen : AbstractJackpotWinScreen
    {
        public tk2dUIItem m_CloseButton;
        public tk2dTextMesh m_WinAmountLayer;

        private Screen screen;

        /// <summary>
        /// Set once a close begins, so the ten-second automatic close does nothing if the player
        /// has already closed the screen.
        /// </summary>
        private bool isClosing = false;

        private void OnDestroy()
        {
            m_CloseButton = null;
            m_WinAmountLayer = null;
            screen = null;
        }

        // Use this for initialization
        void Start()
        {
            screen = GetComponent<Screen>();

            m_WinAmountLayer.text = Tools.getNumericFormatString(winAmount);

            // Sound management
            SoundManager.sharedManager().stopSpinSound();

            SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("jackpot_win_sound", resourceRequestTag));

            StartCoroutine(registerCloseButton());
            StartCoroutine(scheduleAutomaticClose());
        }

        public long WinAmount
        {
            get { return winAmount; }

            // Writes the label immediately, so m_WinAmountLayer must already be assigned; Start
            // writes it again from the stored value.
            set { winAmount = value;
                m_WinAmountLayer.text = Tools.getNumericFormatString(winAmount);
            }
        }

        #region IEnumerators

        IEnumerator registerCloseButton()
        {
            yield return new WaitForSeconds(5);
            // Subscribed only after a five-second delay, so taps before then do nothing.
            m_CloseButton.OnClick += onCloseButtonClick;
        }

        IEnumerator scheduleAutomaticClose()
        {
            yield return new WaitForSeconds(10);
            if (!isClosing)
            {
                onCloseButtonClick();
            }
        }

        #endregion

        private void onCloseButtonClick()
        {
            isClosing = true;
            // Unsubscribing stops repeated taps from closing again; the automatic close is held
            // off by isClosing instead.
            m_CloseButton.OnClick -= onCloseButtonClick;
            screen.Close(delegate ()
            {
                // Sound management
                SoundManager.sharedManager().playSpinSound();
                OnScreenClose();
            });
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}

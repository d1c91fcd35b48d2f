/*
 * Keeps a jackpot eligibility flag and shows exactly one of two objects to match it. The flag
 * starts true, but the objects are only switched when ChangeEligibilityStatus is called.
 */
using UnityEngine;

namespace MelriRia
{
    public class JackpotBarGUI : MonoBehaviour
    {

        public GameObject m_EligibleJackpot;
        public GameObject m_NotEligibleJackpot;
        public float DELAY = 5.0f;
        public float YOffset = 250;
        private bool m_isEligible = true;
        private bool m_isJackpotBarAnimated = false;
        #region JACKPOT EIGIBILITY

        public bool IsEligible
        {
            get
            {
                return m_isEligible;
            }
        }

        public void ChangeEligibilityStatus(bool status)
        {
            m_isEligible = status;

            // The two objects always get opposite states, so only one is visible.
            m_EligibleJackpot.SetActive(status);
            m_NotEligibleJackpot.SetActive(!status);
        }
        #endregion
    }

}

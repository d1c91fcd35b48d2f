/*
 * Routes jackpot status and amount updates to one of three progressive jackpot items, chosen by
 * type. Awake takes the IProgressiveJackpotItem component from each of the three assigned
 * GameObjects. Each setter looks up the item whose own JackpotType equals the requested one, and
 * logs an error when none matches.
 */
using UnityEngine;

namespace MelriRia
{
    public class ProgressiveJackpotsGUI : MonoBehaviour
    {
        public GameObject m_BronzeDragonGameObject;
        public GameObject m_SilverDragonGameObject;
        public GameObject m_GoldDragonGameObject;

        private IProgressiveJackpotItem m_BronzeDragon;
        private IProgressiveJackpotItem m_SilverDragon;
        private IProgressiveJackpotItem m_GoldDragon;

        void Awake () {
            // Each of the three GameObjects must carry an IProgressiveJackpotItem, since the
            // lookup reads JackpotType from all of them without null checks.
            m_BronzeDragon = (IProgressiveJackpotItem)m_BronzeDragonGameObject.GetComponent(typeof(IProgressiveJackpotItem));
            m_SilverDragon = (IProgressiveJackpotItem)m_SilverDragonGameObject.GetComponent(typeof(IProgressiveJackpotItem));
            m_GoldDragon = (IProgressiveJackpotItem)m_GoldDragonGameObject.GetComponent(typeof(IProgressiveJackpotItem));
        }

        public void setProgressiveJackpotStatus (eJackpotType jackpotType, bool status) {
            IProgressiveJackpotItem item = getItemByJacpotType (jackpotType);
            if (item != null) {
                item.SetJackpotQualifiedStatus (status);
            }
            else {
                LogManager.sharedManager.LogError("Couldn't find Progressive jackpot of type " + jackpotType.ToString());
            }
        }

        public void setProgressiveJackpotAmount (eJackpotType jackpotType, long amount) {
            IProgressiveJackpotItem item = getItemByJacpotType (jackpotType);
            if (item != null) {
                item.SetJackpotAmount(amount);
            }
            else {
                LogManager.sharedManager.LogError("Couldn't find Progressive jackpot of type " + jackpotType.ToString());
            }
        }

        /// <summary>
        /// Checks bronze, then silver, then gold, and returns the first match, so if two items
        /// share a type the later one is never reached; returns null when none matches.
        /// </summary>
        private IProgressiveJackpotItem getItemByJacpotType(eJackpotType jackpotType) {
            if (jackpotType == m_BronzeDragon.JackpotType) {
                return m_BronzeDragon;
            }
            else if (jackpotType == m_SilverDragon.JackpotType) {
                return m_SilverDragon;
            }
            else if (jackpotType == m_GoldDragon.JackpotType) {
                return m_GoldDragon;
            }
            return null;
        }
    }
}

/*
 * Shows the base and additional free spins, then counts the total up to its final value over half
 * a second and enables the collect button when the count ends. The tween writes
 * TotalFreeSpinsValue by name, and the property's setter refreshes the total text on each step.
 * From Awake, both buttons close this object's Screen, and other handlers can be added alongside.
 */
using UnityEngine;

namespace MelriRia {
    public class HotRoadScatterSummaryScreen : MonoBehaviour {

        public TMPro.TextMeshPro m_TotalFreeSpins;
        public TMPro.TextMeshPro m_AdditionalFreeSpinText;
        public TMPro.TextMeshPro m_BaseValueText;

        private int totalWinValue;
        public int TotalFreeSpinsValue {
            get {
                return totalWinValue;
            }
            set {
                totalWinValue = value;
                m_TotalFreeSpins.text = totalWinValue.ToString();
            }
        }

        public tk2dUIItem m_CollectButton;
        public tk2dUIItem m_OkButton;

        private void Awake() {
            m_CollectButton.OnClick += () => { GetComponent<Screen>().Close(); };
            m_OkButton.OnClick += () => { GetComponent<Screen>().Close(); };
        }

        public void runSummary(int additionalFreeSpin, int baseValue, int totalWinValue) {
            m_BaseValueText.text = baseValue.ToString();
            m_AdditionalFreeSpinText.text = "+" + additionalFreeSpin.ToString();

            GoTweenConfig winValueConfig = new GoTweenConfig();
            // The string must match the property name, or the count cannot reach the text. For
            // example, a total of 11 drives TotalFreeSpinsValue to 11.
            var endValue = new IntTweenProperty("TotalFreeSpinsValue", totalWinValue, false);
            winValueConfig.addTweenProperty(endValue);

            GoTween tween = new GoTween(this, 0.5f, winValueConfig, (t) => {
                m_CollectButton.enabled = true;
            });

            Go.addTween(tween);
        }
    }
}

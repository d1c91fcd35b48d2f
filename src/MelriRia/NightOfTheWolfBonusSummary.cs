/*
 * Shows the multiplier and the base win, then counts the total win up to the given result over two
 * seconds through the TotalWinValue setter. The setter reformats the text with N0 grouping on each
 * step, and the collect button is enabled when the count ends.
 */
using UnityEngine;
namespace MelriRia {
    public class NightOfTheWolfBonusSummary : MonoBehaviour {

        public TMPro.TextMeshPro totalWin;
        public TMPro.TextMeshPro multiplier;        
        public TMPro.TextMeshPro progressive;

        private float totalWinValue;
        public float TotalWinValue
        {
            get
            {
                return totalWinValue;
            }
            set
            {
                totalWinValue = value;
                totalWin.text = totalWinValue.ToString("N0");
            }
        }

        public tk2dUIItem collect;

        public void runSummary (int multVal, float winVal, float result)
        {
            progressive.text = winVal.ToString("N0");            
            multiplier.text = "X" + multVal.ToString();

            GoTweenConfig winValueConfig = new GoTweenConfig();
            // The caller passes the product, so a multiplier of 3 and a win of 1000 count up to
            // 3000.
            var endValue = new FloatTweenProperty("TotalWinValue", result, false);
            winValueConfig.addTweenProperty(endValue);

            GoTween tween = new GoTween(this, 2f, winValueConfig, (t) => {
                collect.enabled = true;
            });

            Go.addTween(tween);
        }

    }
}

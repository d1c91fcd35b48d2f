/*
 * Counts a bonus win up to its final amount over two seconds and lets the player collect it.
 * runWinCount plays the sound, starts the tween and hooks the collect button. A press during the
 * count jumps the tween to its end. When the tween completes, the button's handler is swapped so
 * the next press closes the screen.
 */
using UnityEngine;

namespace MelriRia
{
    public class VegasSlotsProgressiveBonusWinScreen : MonoBehaviour
    {
        public tk2dUIItem collectButton;
        public TMPro.TextMeshPro textMesh;
        private Screen screen;
        GoTween runningTween;
        int currentWinAmount;

        public AudioClip winSound;

        private void Awake()
        {
            screen = GetComponent<Screen>();
        }

        /// <summary>
        /// The tween drives this property by name, and each step updates the displayed text.
        /// </summary>
        public int winAmount
        {
            get
            {
                return this.currentWinAmount;
            }
            set
            {
                this.currentWinAmount = value;

                this.textMesh.text = Tools.getNumericFormatString(currentWinAmount);
            }
        }

        public void runWinCount(int winAmount)
        {
            SoundManager.sharedManager().playEffect(winSound);
            // On completion, onCollect is swapped for screen.Close so a second press closes the
            // screen rather than re-completing the tween.
            runningTween = new GoTween(this, 2, new GoTweenConfig().addTweenProperty(new IntTweenProperty("winAmount", winAmount)), (t) =>
                 {
                     collectButton.OnClick -= onCollect;
                     collectButton.OnClick += screen.Close;
                 });

            Go.addTween(runningTween);

            collectButton.OnClick += onCollect;
        }

        private void onCollect()
        {
            if (runningTween != null)
            {
                runningTween.complete();
            }
        }
    }
}

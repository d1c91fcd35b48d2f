/*
 * Adapts the base spin director to cascade sequences. A NORMAL or WAIT_FOR_LINE_DISPLAY request
 * becomes NORMAL only on the last result of a sequence and AUTO_SPIN_DISPLAY before it, and auto
 * spin forces AUTO_SPIN_DISPLAY. A stop request only sets skipLineAnimation, and finishing line
 * animation early immediately begins the next spin.
 */
using System.Collections;

namespace MelriRia
{
    public class CascadingSpinDirector : SpinDirector
    {
        private SPIN_SPEED_SETTINGS e_spinSpeed;

        public override void startSpin(ISpinResult spinResult, DirectorDisplayBehaviour displayBehaviour, SPIN_SPEED_SETTINGS speed)
        {
            e_spinSpeed = speed;

            DirectorDisplayBehaviour finalDisplayBehaviour;

            // Any result that is not a CascadingSpinResult throws InvalidCastException here.
            CascadingSpinResult cascadingSpinResult = (CascadingSpinResult)spinResult;

            if (displayBehaviour == DirectorDisplayBehaviour.NORMAL)
            {
                if (cascadingSpinResult.isLastInSequence)
                {
                    finalDisplayBehaviour = DirectorDisplayBehaviour.NORMAL;
                }
                else
                {
                    finalDisplayBehaviour = DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
                }
            }
            else if (displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY)
            {
                if (cascadingSpinResult.isLastInSequence)
                {
                    finalDisplayBehaviour = DirectorDisplayBehaviour.NORMAL;
                }
                else
                {
                    finalDisplayBehaviour = DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
                }
            }
            else
            {
                finalDisplayBehaviour = displayBehaviour;
            }

            if (isAutoSpinOn)
            {
                finalDisplayBehaviour = DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
            }

            // Cleared on every spin, so a stop request only affects the spin during which it was
            // made.
            skipLineAnimation = false;

            base.startSpin(spinResult, finalDisplayBehaviour, speed);
        }

        /// <summary>
        /// Stopping is refused while a spin animation runs, on the last result of a sequence, or
        /// while a special result still needs to be shown.
        /// </summary>
        public override bool canStopAnimationInProgress()
        {
            if (spinAnimator.IsAnimatingSpin())
                return false;


            CascadingSpinResult cascadingSpinResult = (CascadingSpinResult)spinResult;

            if (cascadingSpinResult.isLastInSequence)
                return false;

            if (hasSpecialResultToDisplay())
                return false;

            return true;
        }

        public override void StopReelMovement(int reelIndex, int currentFirstVisibleSymbolOnReel)
        {
            // The reel index and symbol are ignored; the only effect is the flag.
            skipLineAnimation = true;
        }

        protected override IEnumerator finishAnimatingLineNow(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed)
        {
            m_lineAnimator.finishLineAminationNow();

            // Starts the next cascade step right after line animation is cut short, then yields
            // once.
            beginSpin(spinResult, speed);

            yield return null;
        }

        public override bool IsCurrentReelMoving(int reelIndex)
        {
            // Reports the opposite of the spin animator's state: true only while it is not
            // animating.
            if (spinAnimator.IsAnimatingSpin())
            {
                return false;
            }

            return true;
        }
    }
}

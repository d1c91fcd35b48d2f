/*
 * Animates a challenge progress bar for a win, as a coroutine, after being created with challenge
 * and machine settings.
 */
using System.Collections;

namespace MelriRia
{
    public interface IChallengeProgressBarAnimator {
        void Create(ChallengeConstructorData data, MachineSettings machine_settings);
        IEnumerator AnimateProgress(ChallengeWin win, bool stopSpinPressed);
        int currentAccumlated { get; }
    }
}

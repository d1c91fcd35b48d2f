/*
 * Plays an experience gain animation for a percentage, then calls the end action.
 */
using System;

namespace MelriRia
{
    public interface IExperienceGainAnimation
    {
        void ShowExperienceGainAnimation(float percent, Action onEnd);
    }
}

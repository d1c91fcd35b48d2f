/*
 * Runs a wild animation over the symbols whose data is given, after machine settings are supplied,
 * then calls a completion action.
 */
using System;
using System.Collections.Generic;

namespace MelriRia {

    public interface IConstReelsChangedSideExperienceAnimationController
    {
        void SetMachineSettings(MachineSettings settings);
        void RunWildAnimation(List<ConstReelsChangedDuringFreeSpinsSymbolData> symbolsSideExperienceData, Action onCompletion);
    }
}

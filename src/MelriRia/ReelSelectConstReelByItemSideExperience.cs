/*
 * Links the const-reel item feature's data to the reel presentation. HandleResultSymbol attaches
 * each on-screen Symbol to its SELECT_CONST_REEL symbol data, and reel stops and resets are
 * forwarded to the scene's SelectConstReelByItemSideExperienceAnimationController. The controller
 * is looked up on each call rather than held, so these calls do nothing when no controller is
 * loaded. The other ISideExperienceOnReel members leave reels and strips untouched and let every
 * reel animate.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class ReelSelectConstReelByItemSideExperience : ISideExperienceOnReel
    {
        private MachineSettings machineSettings;
        private string resourceRequestTag = string.Empty;

        //--------------
        // PUBLIC API


        public ReelSelectConstReelByItemSideExperience(string resourceRequestTag, MachineSettings machineSettings)
        {
            this.resourceRequestTag = resourceRequestTag;
            this.machineSettings = machineSettings;
        }

        /// <summary>
        /// reelIndex is ignored, so every reel stop, not only the last one, asks the controller to
        /// destroy its wild symbols.
        /// </summary>
        public void OnReelMovementStop(int reelIndex)
        {
            // FindObjectOfType searches the loaded scene on each call and returns null when no
            // active controller exists, which the check below handles.
            SelectConstReelByItemSideExperienceAnimationController sphnionSideExperienceAnimationController = Object.FindObjectOfType<SelectConstReelByItemSideExperienceAnimationController>();
            if (sphnionSideExperienceAnimationController != null)
            {
                sphnionSideExperienceAnimationController.destroyWildSymbols();
            }
        }

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
        {
        }

        public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
        {
            foreach (ISideExperienceSymbolData data in symbolData.sideExperiences)
            {
                if (data.type == SideExperienceDataType.SELECT_CONST_REEL)
                {
                    // The cast relies on SELECT_CONST_REEL being reported only by
                    // SelectConstReelByItemSideExperienceSymbolData; any other class with that tag
                    // would throw InvalidCastException here.
                    SelectConstReelByItemSideExperienceSymbolData sphinionSymbolData = (SelectConstReelByItemSideExperienceSymbolData)data;
                    sphinionSymbolData.symbol = symbol;
                }
            }
        }

        public void Reset()
        {
            SelectConstReelByItemSideExperienceAnimationController sphnionSideExperienceAnimationController = Object.FindObjectOfType<SelectConstReelByItemSideExperienceAnimationController>();
            if (sphnionSideExperienceAnimationController != null)
            {
                sphnionSideExperienceAnimationController.resetAnimations();
            }
        }

        public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
        {
            // Returning true lets every reel animate, whatever the previous and current results
            // are.
            return true;
        }

        public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
        {
        }

        public void HandleStripList(List<Symbol> stripList)
        {
        }
    }
}

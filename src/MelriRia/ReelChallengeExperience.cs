/*
 * Reel hook for challenges. When a result symbol is placed, it links the on-screen Symbol into
 * every challenge entry on that symbol's data, so code holding that data can reach the Symbol
 * shown. All other reel hooks do nothing, and the reel always animates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
    public class ReelChallengeExperience : ISideExperienceOnReel {

        public ReelChallengeExperience() {
        }

                /// <summary>
                /// Entries of the challenge type must implement IChallengeSymbolData, because the
                /// as cast yields null otherwise and the assignment would throw. Other
                /// side-experience types are left untouched.
                /// </summary>
                public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData) {
            foreach (ISideExperienceSymbolData item in symbolData.sideExperiences) {
                if (item.type == SideExperienceDataType.CHALLENGE_EXPERIENCE) {
                    var challengeSymbolData = item as IChallengeSymbolData;
                    challengeSymbolData.Symbol = symbol;

                }
            }
        }

        public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings) {
           
        }

        public void Reset() {

        }

        public void OnReelMovementStop(int reelIndex) {

        }

        /// <summary>
        /// Always returns true, so this hook never holds a reel still.
        /// </summary>
        public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex) {
            return true;
        }

        public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult) {

        }

        public void HandleStripList(List<Symbol> stripList) {
        }


    }
}

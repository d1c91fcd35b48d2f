/*
 * Configures one lobby machine tile from its trail challenge data. It sets the themed banner, and
 * once the challenge has reached its tier-2 target, it checks the stage's balance or level
 * requirement and overlays a lock when that requirement is unmet. setPlayerDetails must run before
 * setMachineComponent, because the level check reads the stored playerLevel, which is 0 until
 * then. A lock greys the banner, shows the requirement text on the lock layer and sets the flag
 * that getShouldDisablePlay reports. The minimum-bet label is filled only for tiles that are not
 * locked and have a nonzero minimum bet; otherwise it is hidden.
 */
using System;
using UnityEngine;

namespace MelriRia
{
    public class PandaTrailMachineLockComponent : MonoBehaviour, ITrailMachineLockComponent
    {        
        public PandaSlotsLobbyMachineLockLayer lockLayer;
        public tk2dSprite lockLayerSprite;
        public GameObject lockLayerTextObject; 
        public GameObject lockGraphics;
        public GameObject minimumBetComponent;
        private static readonly string THEME_SUFFIX = "_theme";
        private static readonly string LOCK_LAYER_LEVEL = "CHALLENGE\nCOMPLETE!\n<size=170>REACH LEVEL {0}\nTO CONTINUE THIS\nCHALLENGE</size>";
        private static readonly string LOCK_LAYER_BALANCE = "CHALLENGE\nCOMPLETE!\n<size=170>REACH A BALANCE OF\n{0}\nTO CONTINUE THIS\nCHALLENGE</size>";
        private static readonly string BALANCE_LOCK_LAYER_SPRITE_NAME = "highroller_lock";
        private Material material = null;
        private int playerLevel;
        private long playerBalance;
        public tk2dSprite machineBanner;
        /// <summary>
        /// Set only by disableMachine and never cleared in this class, so once a tile is locked it
        /// stays flagged for this component's lifetime.
        /// </summary>
        private bool shouldDisablePlay = false;
        public void setMachineComponent(PandaTrailChallengesData challengeData)
        {
            // Despite its name, this becomes true only when a lock overlay was applied, and it
            // then makes the code below hide the minimum-bet label.
            bool isChallengeComplete = false;
            // Set Banner And Minimum Bet Text of Machine
            if (machineBanner != null)
            {
                machineBanner.SetSprite(challengeData.machine + THEME_SUFFIX);
            }
            // Check If Challenge Has Meet The Minimum Number Of Targets
            if (challengeData.dataPack.accumulated >= challengeData.rewardPerTarget[(int)TRAIL_TARGET.TARGET_TIER_2].target)
            {
                // Check If The Stage's Requirements Are Complete
                // Stage Requirements Contain Balances And Level Requirements For Accessing That Stage Which Is Not Determined By Challenges Completion. 
                StageRequirements tempStageRequirements = GameConfig.data.getStageRequirements(challengeData.machine);
                // A balance requirement takes precedence, so the level requirement is checked only
                // when requiredBalance is zero or less. The balance path locks unless the
                // stage-unlocked preference exists and equals "yes"; a missing key counts as
                // locked.
                if (tempStageRequirements.requiredBalance > 0)
                { 
                    if (PlayerPreferencesWriter.HasKey(Lobby.STAGE_UNLOCKED_STRING + tempStageRequirements.stageName))
                    {
                        string currentStageLockState = PlayerPreferencesWriter.GetString( Lobby.STAGE_UNLOCKED_STRING + tempStageRequirements.stageName);
                        if (!currentStageLockState.Equals("yes"))
                        {
                            disableMachine(false, String.Format(LOCK_LAYER_BALANCE, tempStageRequirements.requiredBalance));
                            isChallengeComplete = true;
                        }
                    }
                    else
                    {
                        disableMachine(false, String.Format(LOCK_LAYER_BALANCE, tempStageRequirements.requiredBalance));
                        isChallengeComplete = true;
                    }
                }
                else if (tempStageRequirements.requiredLevel > playerLevel)
                {
                    // Example: requiredLevel 20 with playerLevel 15 locks the tile with the text
                    // REACH LEVEL 20, while playerLevel 20 leaves it open.
                    disableMachine(true, String.Format(LOCK_LAYER_LEVEL, tempStageRequirements.requiredLevel));
                    isChallengeComplete = true;
                }
            }

            // The label is touched only when a banner also exists, so a tile without a banner
            // keeps its label as it was.
            if (machineBanner != null && minimumBetComponent != null)
            {
                if (challengeData.minimumBetForChallenge != 0 && !isChallengeComplete )
                {
                    ITextComponent minBetText = ((ITextComponent)minimumBetComponent.GetComponent(typeof(ITextComponent)));
                    minBetText.text = Tools.getNumericFormatString(challengeData.minimumBetForChallenge);
                }
                else
                {
                    // Deactivates the label's parent object rather than the text alone, for locked
                    // tiles or a zero minimum bet.
                    minimumBetComponent.transform.parent.gameObject.SetActive(false);
                }
            }
        }

        private void disableMachine(bool isLevelLock, string lockLayerText)
        {
            // Disable Play Buttons and Overlay Lock if
            // Player Does Not Qualify A Balance Requirement. 
            if (!isLevelLock)
            {
                // A balance lock hides lockGraphics and swaps in the high-roller lock sprite,
                // while a level lock keeps whatever sprite lockLayerSprite already has.
                lockGraphics.SetActive(false);
                lockLayerSprite.SetSprite(BALANCE_LOCK_LAYER_SPRITE_NAME);
            }

            // Reading .material makes a per-renderer copy, so the greyscale applies to this banner
            // only. A tile without a banner skips the greyscale.
            if (machineBanner != null)
            {
                material = machineBanner.gameObject.GetComponent<Renderer>().material;
                material.SetFloat("_GrayScale", (float)1);
            }
            lockLayer.SetLockLayerCompleteString(lockLayerText);
            lockLayer.gameObject.SetActive(true);
            shouldDisablePlay = true;
        }

        public void setPlayerDetails(int playerLevel, long playerBalance)
        {
            this.playerLevel = playerLevel;
            this.playerBalance = playerBalance;
        }   

        /// <summary>
        /// Callers read this after setMachineComponent; it is true once any lock was applied.
        /// </summary>
        public bool getShouldDisablePlay()
        {
            return shouldDisablePlay;
        }

        /// <summary>
        /// Exposes the tile's GameObject through the ITrailMachineLockComponent interface.
        /// </summary>
        public GameObject getGameObject()
        {
            return this.gameObject;
        }
    }
}

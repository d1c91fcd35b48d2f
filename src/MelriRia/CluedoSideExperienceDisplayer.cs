/*
 * Turns a CLUEDU_WIN side-experience win into a chained animation sequence on a
 * CluedoSideExperienceAnimationController created from a per-machine prefab. A new game outlines
 * the marked symbols and then asks the player to pick a suspect. An ongoing game outlines the
 * symbols and plays a kill, and on game over it also shows the game-over screen and hides the
 * screens. Whichever chain runs, onWinEnd is invoked once at its end with the win's amount. The
 * remaining hooks are empty or return fixed values.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
    public class CluedoSideExperienceDisplayer : ISideExperienceDisplayer
    {
        private CluedoSideExperienceAnimationController m_AnimationController;
        string chosenCharacter;
        bool newGame;
        public CluedoSideExperienceDisplayer(CluedoSideExperienceConfiguration config, string machineTag, GameObject parent, SpinButton spinButton)
        {
            GameObject cluedoAnimationPrefab = ResourceManager.sharedManager.LoadPrefab("CluedoAnimationController", machineTag);
            GameObject go = UnityEngine.Object.Instantiate<GameObject>(cluedoAnimationPrefab);
            go.transform.SetParent(parent.transform, true);
            m_AnimationController = go.GetComponent<CluedoSideExperienceAnimationController>();
            // Passes a new list built from the configured characters, so later changes to the
            // configuration's collection don't reach the controller's suspects.
            m_AnimationController.init(new List<String>(config.characters), machineTag, spinButton);
        }

        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate){

        }

        public void SetOnDisplayWinGain (Action<long> onWinGain)
        {

        }

        public void DisplaySideExperience (IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            if (win.getWinType () == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideWin = (ISideExperienceWin)win;
                if(sideWin.getSideWinType() == SIDE_WIN_TYPE.CLUEDU_WIN)
                {
                    CluedoSideExperienceWin cluedoWin = (CluedoSideExperienceWin)sideWin;
                    // Reports getWinAmount, which is the result's winAmount only when isWon is
                    // true, and 0 otherwise.
                    Action onComplete = () => {
                        onWinEnd(cluedoWin.getWinAmount());
                    };

                    // A new game runs the outline and then suspect selection, with no kill.
                    // onComplete fires only after a suspect has been chosen.
                    if(cluedoWin.resultData.isNewGame){

                        m_AnimationController.StartAnimationSquare(cluedoWin.symbolsSideExperienceData, () => 
                        {
                            m_AnimationController.openChooseSuspectScreen(() => {
                                onComplete();	
                            });
                        });
                    }
                    else{
                        // The chosen suspect dies only when the game ends in a loss; otherwise a
                        // random other suspect dies. For example, isWon false and isGameOver true
                        // give true; isWon true and isGameOver true give false; isGameOver false
                        // always gives false.
                        bool killChosen = !cluedoWin.resultData.isWon && cluedoWin.resultData.isGameOver;
                        m_AnimationController.StartAnimationSquare(cluedoWin.symbolsSideExperienceData, () => 
                        {
                            m_AnimationController.playKillAnimation(killChosen, () => {
                                if(cluedoWin.resultData.isGameOver){
                                    // On game over, the screen is shown first. When it closes, the
                                    // controller resets; then the looped sounds stop and the
                                    // screens are destroyed, the win is reported, and the spin
                                    // sound is crossed back in.
                                    m_AnimationController.playGameOverAnimation(cluedoWin.resultData.isWon, cluedoWin.resultData.winAmount,() => 
                                        {
                                            m_AnimationController.hideScreens();
                                            onComplete();
                                            SoundManager.sharedManager().crossInSpinSound();
                                        });
                                }else{
                                    // A mid-game kill hands control back at once, leaving the
                                    // suspects bar and the looped sounds up for the next round.
                                    onComplete();	
                                }
                            });
                        });
                    }
                }
            }
        }

        public void DisplaySideExperienceOnSpinStart (ISpinResult spinResult)
        {

        }

        public void DisplaySideExperienceOnFollowUpSpin (ISpinResult spinResult)
        {
		
        }

        public void DisplaySideExperienceOnSpinEnd ()
        {
		
        }

        public void DisplayInitialState(ResultSet spinResult)
        {
		
        }

        /// <summary>
        /// Matches exactly the wins that DisplaySideExperience animates.
        /// </summary>
        public bool hasSideExperienceToDisplay (IWin win)
        {
            if (win.getWinType () == WIN_TYPE.SIDE_EXPERIENCE)
            {
                ISideExperienceWin sideWin = (ISideExperienceWin)win;
                return sideWin.getSideWinType() == SIDE_WIN_TYPE.CLUEDU_WIN;
            }
            return false;
        }

        public bool shouldPromptProgressLossOnExit ()
        {
            return false;
        }

        public IStageData getStageDataByContext (MachineStageDataContext context)
        {
            return null;
        }

        public void OnMachineExit()
        {
		
        }

        public void onBetUpPressed()
        {
        
        }

        public void onBetDownPressed()
        {
        
        }

        public void onMaxBetPressed()
        {
        
        }

        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }

        public bool shouldDisableQuickSpin 
        {
            get 
            {
                return false;
            }
        }

        public bool shouldDisableStopSpin
        {
            get 
            {
                return false;
            }
        }

        public void OnAutoSpinStatusChanged (bool isAutoSpinOn)
        {

        }
    }
}

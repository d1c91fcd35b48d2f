/*
 * Drives the fishing bonus visuals for an item-selection bonus. init activates the pick items and
 * collects their buttons. Each pick through animateAction hides the buttons and plays the pole and
 * caught-fish sequence, then counts the win up and brings the buttons back while fish remain.
 * numberOfFish starts at five and drops by one per pick, feeding the fish-left board.
 * playGameOverAnimation moves and enlarges the win board, then calls back after a short pause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class FishingBonusAnimator : MonoBehaviour, IItemSelectionAnimationComponent
    {
        public CaughtFishScreen caughtFishScreen;
        public FishLeftBoard fishLeftBoard;
        public GameObject winTextObject;
        public GameObject winTextBoard;
        public GameObject screenCenter;
        public AudioClip chooseAudioClip;
        public AudioClip fishingPolePullClip;
        public AudioClip endGameClip;
        public GameObject instuctionsPrefab;
        
        private ITextComponent winText;
        private float currentWin;
        private int numberOfFish = 5;
        /// <summary>
        /// Filled once by init; the show and hide animations scale all of them together.
        /// </summary>
        private List<GameObject> pickButtons = new List<GameObject>();

        #region IItemSelectionAnimationComponent Members

        /// <summary>
        /// Tween target for RunScoreUp; each write updates currentWin and the formatted win text,
        /// so init must set winText first.
        /// </summary>
        public float displayedWinProp
       
        {
            get 
            {
                return currentWin;
            }
            set 
            {
                currentWin = value;
                winText.text = Tools.getNumericFormatString(currentWin);
            }
        }

        public void init()
        {
            winText = winTextObject.GetComponent(typeof (ITextComponent)) as ITextComponent;
            // The true argument includes inactive children, which are then switched on.
            foreach (var itemSelectionBonusItem in GetComponentsInChildren<ItemSelectionBonusItem>(true))
            {
                itemSelectionBonusItem.gameObject.SetActive(true);
                pickButtons.Add(itemSelectionBonusItem.button.gameObject);
            }
            fishLeftBoard.SetFishLeft(numberOfFish);
            //show instuctions 
            GameObject instruction = Instantiate(instuctionsPrefab);
            instruction.transform.parent = transform;
            
        }

        public void PlayGameStartAnimation(Action onComplete)
        {
            
        }

        private void RunScoreUp(float winAmount, Action onScoreUpFinish)
        {
            GoTweenConfig config = new GoTweenConfig();
            config.setEaseType(GoEaseType.Linear);
            FloatTweenProperty propertyToTween = new FloatTweenProperty("displayedWinProp", winAmount);
            config.addTweenProperty(propertyToTween);
            GoTween goTween = new GoTween(this, 0.3f, config, (tween) => { onScoreUpFinish(); });
            Go.addTween(goTween);
        }

        public void animateAction(BonusResultEntry result, ItemSelectionBonusItem item, Action onComplete)
        {

            // Decremented before any animation, so the board and the show check below see the new
            // count.
            numberOfFish--;
            RunPickButtonsHideAnimation();
            SoundManager.sharedManager().playEffect(chooseAudioClip);
            // The pole-pull sound follows the choose sound by 0.7 seconds, independent of the pole
            // animation.
            StartCoroutine(waitRoutine(0.7f, () => { SoundManager.sharedManager().playEffect(fishingPolePullClip); }));
            // The entry value is truncated to an int before it is added.
            currentWin += (int) result.EntryValue;
            fishLeftBoard.SetFishLeft(numberOfFish);
            FishingPoleAnimator fishingPoleAnimator = item.GetComponentInChildren<FishingPoleAnimator>();
            int resultValue = (int) result.EntryValue;
            // play fishing pole
            fishingPoleAnimator.AnimateCaughtFish(()=>{
                caughtFishScreen.Display(resultValue,()=>
                {
                    onComplete.Invoke();
                    fishingPoleAnimator.Reset();
                    RunScoreUp(currentWin, () => { });
                    // After the fifth pick numberOfFish is 0, so the buttons stay hidden.
                    if (0 < numberOfFish)
                    {
                        RunPickButtonsShowAnimation();
                    }
                    
                });

            });
        }

        IEnumerator waitRoutine(float waitDuration, Action onWaitEnded)
        {
            yield return new WaitForSeconds(waitDuration);
            onWaitEnded();
        }

        private void RunPickButtonsShowAnimation()
        {
            foreach (var pickButton in pickButtons)
            {
                GoTween goTween = pickButton.transform.scaleTo(0.3f, 1);
                goTween.easeType = GoEaseType.BackInOut;
                Go.addTween(goTween);
            }
        }

        private void RunPickButtonsHideAnimation()
        {
            foreach (var pickButton in pickButtons)
            {
                GoTween goTween = pickButton.transform.scaleTo(0.3f, 0);
                goTween.easeType = GoEaseType.BackInOut;
                Go.addTween(goTween);
            }
            
        }

        public void playGameOverAnimation(Action onComplete)
        {
            SoundManager.sharedManager().playEffect(endGameClip);  
            GoTweenFlow tweenFlow = new GoTweenFlow();
            
            var positionTween = winTextBoard.transform.positionTo(0.5f, screenCenter.transform.position);
            // The 0.5-second move and the 2-second scale start together in one flow. The flow's
            // completion handler starts the 0.2-second wait before onComplete.
            var scaleTween = winTextBoard.transform.scaleTo(2f, 1.5f);
            tweenFlow.insert(0,positionTween);
            tweenFlow.insert(0,scaleTween);
            tweenFlow.setOnCompleteHandler(tween => { StartCoroutine(WaitBeforeExit(onComplete));});
            tweenFlow.play();
        }

        IEnumerator WaitBeforeExit(Action onComplete)
        {
            
            yield return new WaitForSeconds(0.2f);
            onComplete();
        }

        
        #endregion
    
    }
}

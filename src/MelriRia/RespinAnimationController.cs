/*
 * Plays the visual and audio sequence of a respin feature on a Unity object, through coroutines
 * that a caller starts in stages. SetMachineSettings and setReelSystemForFrame have to run first,
 * because later steps use the loaded sound and the reel system. runFirstRunOfExperience creates
 * the animation runner and the respin popup. The per-spin popup steps and both end paths then
 * reuse those objects and destroy them with a 2 s delay. The sticky end path stores the win amount
 * so that showWinPopUpIfNeeded can show the end screen afterwards.
 */
namespace MelriRia
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class RespinAnimationController : MonoBehaviour, IRespinAnimator
    {

        public GameObject startingRespinAnimationPrefab;
        public GameObject respinPopUpPrefab;
        public bool shouldChangeStickyToNewSymbol = false;
        public GameObject symbolToChangeToOnFinish;
        public string nameOfStickyTransitionAnimation;
        public GameObject RespinEndScreenPrefab;
        public AudioClip transitionSoundEffect;
        public AudioClip respinBackgroundMusic;

        /// <summary>
        /// Created in runWonRespinPopup and used by runRespinsLeftPopup and animateLastRespin, so
        /// those two depend on a first run having happened.
        /// </summary>
        private GameObject respinPopup;
        /// <summary>
        /// Created in runFirstRespinAnimationFromRunner; both end paths run its end animation and
        /// then destroy it.
        /// </summary>
        private RespinAnimationRunner animationRunner;

        private GameObject respinAnimationObject;

        private tk2dSpriteAnimationClip originalStickyClip;

        private MachineSettings m_machineSettings;
        private ReelSystem reelSystem;

        /// <summary>
        /// Stored so that runLastAnimationInnerCoroutine can invoke the callback after the
        /// coroutine that received it has already returned.
        /// </summary>
        public Action onStickyCompletion;

        /// <summary>
        /// This field and shouldEndRespinWithSticky are set by the sticky end path, then read and
        /// cleared by showWinPopUpIfNeeded.
        /// </summary>
        private long experienceWinAmount;
        private bool shouldEndRespinWithSticky;
        private AudioClip anticipationSound;

        public void SetMachineSettings(MachineSettings machineSettings, GameObject machine)
        {
            m_machineSettings = machineSettings;
            // Played after each popup animation in runRespinsLeftPopup and animateLastRespin.
            anticipationSound = ResourceManager.sharedManager.LoadSound("anticipation_sound", m_machineSettings.MACHINE_TAG);
        }

        /// <summary>
        /// Only invokes the callback when one is given; the other coroutines finish through this
        /// call.
        /// </summary>
        public void RunRespinAnimation(Action onCompletion)
        {
            if (onCompletion != null)
            {
                onCompletion();
            }
        }

        // Special symbol functions for first run
        public IEnumerator runFirstRunOfExperience(RespinSideExperienceWin win, Action onCompletion, int spinsLeft)
        {
            SoundManager.sharedManager().stopSpinSound();
            SoundManager.sharedManager().changeBackgroundMusic(respinBackgroundMusic);
            SoundManager.sharedManager().playSpinSound();

            // Each stage waits for the previous one, so the popup appears only after the fixed
            // pause of the start animation.
            yield return StartCoroutine(runFirstRespinAnimationFromRunner());

            yield return StartCoroutine(runWonRespinPopup(spinsLeft));

            RunRespinAnimation(onCompletion);
        }

        public void OnSpinStart()
        {
        }

        public IEnumerator runRespinsLeftPopup(int respins)
        {
            // The popup shows one less than the count passed in; for example, 3 respins shows 2.
            respinPopup.GetComponent<RespinPopup>().numOfSpinsLeft = respins - 1;
            yield return StartCoroutine(respinPopup.GetComponent<RespinPopup>().runSpinsLeftAnimation());
            SoundManager.sharedManager().playEffect(anticipationSound, null);
        }

        public IEnumerator animateLastRespin(int spinsLeft)
        {
            yield return StartCoroutine(respinPopup.GetComponent<RespinPopup>().runLastSpinAnimation());
            // The popup is removed 2 s after the last-spin animation, so later popup steps need a
            // new first run.
            Destroy(respinPopup.gameObject, 2.0f);
            SoundManager.sharedManager().playEffect(anticipationSound, null);
        }

        private IEnumerator runFirstRespinAnimationFromRunner()
        {
            respinAnimationObject = GameObject.Instantiate(startingRespinAnimationPrefab);
            // The start prefab must have a SoundHolder among its children, and its sound plays
            // only when it is set.
            var sound = respinAnimationObject.GetComponentInChildren<SoundHolder>().sound;
            if (sound != null)
            {
                SoundManager.sharedManager().playEffect(sound, null);
            }
            animationRunner = respinAnimationObject.GetComponent<RespinAnimationRunner>();
            animationRunner.setReelSystemForAnimation(reelSystem);
            
            // This is not waited on: the runner's animation keeps playing while this coroutine
            // returns after a fixed 1 s.
            StartCoroutine(animationRunner.runEndOfFirstSpinAnimation());
            
            yield return new WaitForSeconds(1.0f);
        }

        private IEnumerator runWonRespinPopup(int respins)
        {
            // The popup is placed on reel 2 at the last symbol index of reel 0. This needs at
            // least three reels, with reel 2 holding at least as many symbols as reel 0.
            var midReel = reelSystem.reelsList[2];
            var lastSymbol = reelSystem.reelsList[0].symbolList.Count - 1;
            respinPopup = GameObject.Instantiate(respinPopUpPrefab);
            respinPopup.transform.position = midReel.symbolList[lastSymbol].gameObject.transform.position;
            respinPopup.GetComponent<RespinPopup>().numOfSpinsLeft = respins;
            yield return StartCoroutine(respinPopup.GetComponent<RespinPopup>().runFirstSpinAnimation());

            yield return new WaitForSeconds(1.5f);
        }

        public IEnumerator runEndExperienceAnimation(List<RespinSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion)
        {
            yield return StartCoroutine(animationRunner.runEndOfExperience());           

            // The runner is destroyed 2 s after its end animation returns, and the callback runs
            // without waiting for that.
            Destroy(animationRunner.gameObject, 2.0f);
            RunRespinAnimation(onCompletion);
        }

        public void setReelSystemForFrame(ReelSystem reelSystem)
        {
            this.reelSystem = reelSystem;
        }

        public IEnumerator delayBeforeGivingBackControl(List<RespinSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion)
        {
            yield return StartCoroutine(delayBeforeReturnControlToUser());
            RunRespinAnimation(onCompletion);
        }

        public IEnumerator delayBeforeReturnControlToUser()
        {
            yield return new WaitForSeconds(0.2f);
        }

        public IEnumerator runEndOfExperienceFromStickyExperience(List<GameObject> stickySymbols, GameObject[][] symbolsArray, Action onCompletion, long winAmount, List<GameObject> additionalStickyPrefabs)
        {
            onStickyCompletion = onCompletion;
            yield return new WaitForSeconds(1f);
            foreach (var stickySymbol in stickySymbols)
            {
                // Null entries are skipped, so the list may contain gaps.
                if (stickySymbol == null)
                {
                    continue;
                }
            
                var spriteAnimator = stickySymbol.GetComponent<tk2dSpriteAnimator>();
                // The field keeps only the clip of the last non-null sticky symbol.
                originalStickyClip = spriteAnimator.CurrentClip;
                spriteAnimator.Play(nameOfStickyTransitionAnimation);
            
                // Called once per sticky symbol, always with the same key and a 1 s block
                // interval.
                SoundManager.sharedManager().playEffectAndBlockForInterval(transitionSoundEffect, "respinTransitionEffect", 1f);
            }
            // A 1.5 s pause follows the transition clips before any replacements are created.
            yield return new WaitForSeconds(1.5f);

            for (int i = 0; i < symbolsArray.Length; i++)
            {
                // Every row is read with the length of row 0, so the array has to be rectangular.
                for (int j = 0; j < symbolsArray[0].Length; j++)
                {
                    if (shouldChangeStickyToNewSymbol && symbolsArray[i][j] != null)
                    {
                        var replacementObject = GameObject.Instantiate(symbolToChangeToOnFinish);
                        // The replacement sits 0.1 lower on z than the symbol it covers, and it
                        // takes that symbol's place in the array.
                        replacementObject.transform.position = symbolsArray[i][j].transform.position  + new Vector3(0, 0, -0.1f);
                        symbolsArray[i][j] = replacementObject;
                        // The reel's symbol at the same column and row now animates through the
                        // replacement, and the reel's object list also gets the replacement.
                        reelSystem.reelsList[i].symbolList[j].setAnimatedSymbol((IAnimatedSymbol) symbolsArray[i][j].GetComponent(typeof(IAnimatedSymbol)));
                        reelSystem.reelsList[i].addReelObject(symbolsArray[i][j]);
                    }
                }
            }
            
            experienceWinAmount = winAmount;
            shouldEndRespinWithSticky = true;

            // Started without waiting, so this coroutine finishes before the end animation does,
            // and completion is reported through onStickyCompletion.
            runLastAnimationCoroutine(additionalStickyPrefabs);
        }

        void runLastAnimationCoroutine(List<GameObject> additionalStickyPrefabs)
        {
            StartCoroutine(runLastAnimationInnerCoroutine(additionalStickyPrefabs));  
            
        }
        
        IEnumerator runLastAnimationInnerCoroutine(List<GameObject> additionalStickyPrefabs)
        {
            foreach (var stickyAdditionalPrefabInstance in additionalStickyPrefabs)
            {
                // Each extra prefab must carry the additional graphics script. Its end animation
                // is started and the object is destroyed 2 s later.
                stickyAdditionalPrefabInstance.GetComponent<StickySymbolSideExperienceAdditionalGraphicsScript>().endAnimation();
                Destroy(stickyAdditionalPrefabInstance, 2.0f);
            }

            yield return StartCoroutine(animationRunner.runEndOfExperience());

            Destroy(animationRunner.gameObject, 2.0f);
            if (onStickyCompletion != null)
            {
                onStickyCompletion();
            }
        }

        public void showWinPopUpIfNeeded(Action onCompletion)
        {
            // The end screen needs both a positive win and a sticky ending since the last call;
            // otherwise the callback runs at once.
            if (experienceWinAmount > 0 && shouldEndRespinWithSticky)
            {
                var respinEndScreen = Instantiate(RespinEndScreenPrefab);
                var respinEndScreenScript = respinEndScreen.GetComponent<RespinEndScreen>();
                // The callback runs when the end screen reports that it has closed, not when it
                // opens.
                respinEndScreenScript.onWinClose += () =>
                {
                    if (onCompletion != null)
                    {
                        onCompletion();
                    }
                };
                respinEndScreenScript.runScreenAnimation(experienceWinAmount);  
            }
            else
            {
                onCompletion();
            }

            // Both values are cleared on every call, so the end screen appears once per sticky
            // ending.
            shouldEndRespinWithSticky = false;
            experienceWinAmount = 0;
        }
    }
}

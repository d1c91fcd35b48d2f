/*
 * Drives the respin feature's on-screen sequence for this machine as an IRespinAnimator.
 * SetMachineSettings and setReelSystemForFrame must run first, because they supply the background,
 * the anticipation sound and the reels. runFirstRunOfExperience then plays the intro: a column
 * animation runner, a spins-won popup, a background shake, a fade of the first reel and a bobbing
 * phoenix. runRespinsLeftPopup and animateLastRespin reuse the popup that the intro creates, so
 * the intro has to run before them. The experience ends in one of two ways:
 * runEndExperienceAnimation only tears down the phoenix and the runner, while
 * runEndOfExperienceFromStickyExperience swaps the sticky symbols for the finishing symbol, fades
 * out the phoenix and fires the completion callback from a detached coroutine.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelriRia
{
    public class FieryPhoenixRespinAnimationController : UnityEngine.MonoBehaviour, IRespinAnimator
    {
        /// <summary>
        /// Name of the machine child that is looked up in SetMachineSettings and shaken during the
        /// intro.
        /// </summary>
        private const string BACKGROUND_NAME = "Background";
        /// <summary>
        /// Sprite name set on every first-reel symbol when the sticky path ends, just before those
        /// symbols are tweened back in.
        /// </summary>
        private const string SPRITE_TO_TURN_TO = "item_01";

        public UnityEngine.GameObject startingRespinAnimationPrefab;
        public UnityEngine.GameObject respinPopUpPrefab;
        public bool shouldChangeStickyToNewSymbol;
        public UnityEngine.GameObject symbolToChangeToOnFinish;
        public string nameOfStickyTransitionAnimation;
        public UnityEngine.AudioClip transitionSoundEffect;
        public UnityEngine.AudioClip respinBackgroundMusic;
        public UnityEngine.AudioClip phoenixStartSequenceSound;
        public UnityEngine.AudioClip numberSequenceSound;
        public UnityEngine.AudioClip winSound;

        private UnityEngine.GameObject backgroundReference;

        public UnityEngine.GameObject PhoenixObject;
        /// <summary>
        /// Looping tween chains on the spawned phoenix, kept so that both end paths can destroy
        /// them along with the phoenix.
        /// </summary>
        private GoTweenChain phoenixScaleChain;
        private GoTweenChain phoenixPosChain;

        private UnityEngine.GameObject phoenix;

        private UnityEngine.GameObject respinPopup;
        private FieryPhoenixLeftColumnAnimationScript animationRunner;

        private UnityEngine.GameObject respinAnimationObject;
        private tk2dSpriteAnimationClip originalStickyClip;

        private MachineSettings m_machineSettings;
        private ReelSystem reelSystem;

        /// <summary>
        /// Stored by runEndOfExperienceFromStickyExperience and invoked later by
        /// runLastAnimationInnerCoroutine, after any caller's yield on that coroutine has already
        /// returned.
        /// </summary>
        public Action onStickyCompletion;

        /// <summary>
        /// Set when the sticky path ends and cleared again by showWinPopUpIfNeeded.
        /// </summary>
        private long experienceWinAmount;
        private bool shouldEndRespinWithSticky;

        private UnityEngine.AudioClip anticipationSound;

        public void SetMachineSettings(MachineSettings machineSettings, UnityEngine.GameObject machine)
        {
            // The machine must have a child with this name, otherwise .gameObject on the null
            // result throws; the shake in the intro needs this reference.
            backgroundReference = machine.transform.FindChild(BACKGROUND_NAME).gameObject;

            m_machineSettings = machineSettings;
            anticipationSound = ResourceManager.sharedManager.LoadSound("anticipation_sound", m_machineSettings.MACHINE_TAG);
        }

        /// <summary>
        /// Completion step shared by the coroutines below: it only invokes the callback, and skips
        /// a null one.
        /// </summary>
        public void RunRespinAnimation(Action onCompletion)
        {
            if (onCompletion != null)
                onCompletion();
        }

        /// <summary>
        /// Switches to the respin music and restarts the spin sound around the change, then waits
        /// for the whole intro before calling back.
        /// </summary>
        public System.Collections.IEnumerator runFirstRunOfExperience(RespinSideExperienceWin win, Action onCompletion, int spinsLeft)
        {
            SoundManager.sharedManager().stopSpinSound();

            SoundManager.sharedManager().changeBackgroundMusic(respinBackgroundMusic);

            SoundManager.sharedManager().playSpinSound();

            yield return StartCoroutine(runFirstRespinAnimationFromRunner(spinsLeft));
            RunRespinAnimation(onCompletion);
        }

        public System.Collections.IEnumerator runRespinsLeftPopup(int respins)
        {
            // The popup is given one fewer than the count passed in, e.g. 4 when called with 5;
            // respinPopup must already exist from runWonRespinPopup.
            respinPopup.GetComponent<RespinPopup>().numOfSpinsLeft = respins - 1;
            yield return StartCoroutine(respinPopup.GetComponent<RespinPopup>().runSpinsLeftAnimation());

            SoundManager.sharedManager().playEffect(anticipationSound);
        }

        public System.Collections.IEnumerator animateLastRespin(int spinsLeft)
        {
            yield return StartCoroutine(respinPopup.GetComponent<RespinPopup>().runLastSpinAnimation());
            // The popup is destroyed two seconds after its last-spin animation finishes, so it is
            // gone for any later popup call.
            UnityEngine.Object.Destroy(respinPopup.gameObject, 2);

            SoundManager.sharedManager().playEffect(anticipationSound);
        }

        /// <summary>
        /// Splits spinsLeft into three numbers for the numbers animation, each from 1 to 3, in
        /// random order. All three slots start at 1, and spinsLeft − 3 single increments land on
        /// random open slots; a slot that reaches 3 is parked and closed. For spinsLeft 5, two hits
        /// on one slot give {3, 1, 1} and hits on two slots give {2, 2, 1}; both sum to 5, and the
        /// sum matches spinsLeft for values 3 to 9. With 3 or less the loop does not run and the
        /// result is three 1s.
        /// </summary>
        private int[] generateIntArray(int spinsLeft)
        {
            int[] newIntArray = new int[3];
            List<int> baseArray = new List<int> { 1, 1, 1 };

            List<int> additionalArray = new List<int>();
            int iterations = spinsLeft - 3;
            for (int i = 0; i < iterations; i++)
            {
                int rand = UnityEngine.Random.Range(0, baseArray.Count);
                baseArray[rand] = baseArray[rand] + 1;
                if (baseArray[rand] == 3)
                {
                    additionalArray.Add(3);
                    // Removing the full slot keeps later increments off it, so no value goes above
                    // 3.
                    baseArray.RemoveAt(rand);
                }
            }

            foreach (int num in baseArray)
            {
                additionalArray.Add(num);
            }

            // Drawing without replacement shuffles the values. additionalArray holds exactly three
            // here, because each slot was either parked or left in baseArray.
            for (int i = 0; i < 3; i++)
            {
                int rand = UnityEngine.Random.Range(0, additionalArray.Count);
                newIntArray[i] = additionalArray[rand];
                additionalArray.RemoveAt(rand);
            }

            return newIntArray;
        }

        private System.Collections.IEnumerator shineRoutine()
        {
            yield return new UnityEngine.WaitForSeconds(.5f);
            phoenix.GetComponentInChildren<PhoenixShineSpriteAnimator>().startShineAnimation();
        }

        private System.Collections.IEnumerator runFirstRespinAnimationFromRunner(int spinsLeft)
        {
            // Kept in animationRunner so that both end paths can destroy this instance.
            respinAnimationObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(startingRespinAnimationPrefab);
            animationRunner = respinAnimationObject.GetComponent<FieryPhoenixLeftColumnAnimationScript>();
            animationRunner.setReelSystemForAnimation(reelSystem);

            //Animation start

            SoundManager.sharedManager().playEffectFromClip(numberSequenceSound);
            yield return StartCoroutine(animationRunner.runGoldenFrameAnimation());
            yield return StartCoroutine(animationRunner.startNumbersAnimation(generateIntArray(spinsLeft)));

            SoundManager.sharedManager().playEffectFromClip(phoenixStartSequenceSound);
            // Creates respinPopup, which runRespinsLeftPopup and animateLastRespin depend on.
            yield return StartCoroutine(runWonRespinPopup(spinsLeft));

            yield return StartCoroutine(animationRunner.endNumberSequenceAnimation());

            // Shakes the background for two seconds with magnitude (10, 10); after the one-second
            // wait, the fade below starts while the shake is still running.
            GoTween shake = backgroundReference.transform.shake(2, new UnityEngine.Vector3(10,10), GoShakeType.Position);
            shake.play();

            yield return new UnityEngine.WaitForSeconds(1);

            // Only the first reel is tweened with Fade(1, 0); the sticky end path later sets a
            // sprite on these same symbols and tweens them with Fade(1, 1).
            List<Symbol> symbolList = reelSystem.reelsList[0].symbolList;
            for (int i=0; i<symbolList.Count; i++)
            {
                Go.addTween(symbolList[i].GetComponentInChildren<tk2dSprite>().Fade(1, 0));
            }

            phoenix = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(PhoenixObject);

            GoTweenCollectionConfig iterationsConfig = new GoTweenCollectionConfig();
            // An iterations value of -1 makes both chains repeat until they are destroyed, which
            // only the end paths do.
            iterationsConfig.iterations = -1;

            phoenixScaleChain = new GoTweenChain(iterationsConfig);

            // Each chain cycle takes ten seconds. Scale goes to 0.95 and back to 1, while the
            // relative position moves down 15 units and up 15, so the phoenix drifts without
            // building up an offset.
            GoTween scaleDownTween = phoenix.transform.scaleTo(5, new UnityEngine.Vector3(.95f, .95f, 1));
            GoTween scaleupTween = phoenix.transform.scaleTo(5, new UnityEngine.Vector3(1, 1, 1));

            phoenixScaleChain.append(scaleDownTween).append(scaleupTween);

            phoenixPosChain = new GoTweenChain(iterationsConfig);

            GoTween posDownTween = phoenix.transform.positionTo(5, new UnityEngine.Vector3(0, -15, 0), true);
            GoTween posUpTween = phoenix.transform.positionTo(5, new UnityEngine.Vector3(0, 15, 0), true);

            phoenixPosChain.append(posDownTween).append(posUpTween);

            phoenixPosChain.play();
            phoenixScaleChain.play();

            yield return new UnityEngine.WaitForSeconds(1.5f);

            // Not awaited: the intro coroutine finishes after the 1.5 s wait, and the shine starts
            // 0.5 s later.
            StartCoroutine(shineRoutine());
        }

        private System.Collections.IEnumerator runWonRespinPopup(int respins)
        {
            // The popup sits on the third reel at the row index of the first reel's last symbol,
            // so reel 2 needs at least as many symbols as reel 0.
            Reel midReel = reelSystem.reelsList[2];
            int lastSymbol = reelSystem.reelsList[0].symbolList.Count - 1;

            respinPopup = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(respinPopUpPrefab);
            respinPopup.transform.position = midReel.symbolList[lastSymbol].gameObject.transform.position;

            respinPopup.GetComponent<RespinPopup>().numOfSpinsLeft = respins;
            yield return StartCoroutine(respinPopup.GetComponent<RespinPopup>().runFirstSpinAnimation());
        }

        /// <summary>
        /// Tears down without the sticky swap. The runner is destroyed after two seconds. If a
        /// phoenix exists, its tweens are stopped, its chains destroyed and the field cleared, so a
        /// second call skips it.
        /// </summary>
        public System.Collections.IEnumerator runEndExperienceAnimation(List<RespinSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion)
        {
            UnityEngine.Object.Destroy(animationRunner.gameObject, 2);
            if (phoenix != null)
            {
                Go.killAllTweensWithTarget(phoenix.transform);
                phoenixPosChain.destroy();
                phoenixScaleChain.destroy();
                UnityEngine.Object.Destroy(phoenix);
                phoenix = null;
            }
            RunRespinAnimation(onCompletion);
            yield return null;
        }

        public void setReelSystemForFrame(ReelSystem reelSystem)
        {
            this.reelSystem = reelSystem;
        }

        public System.Collections.IEnumerator delayBeforeGivingBackControl(List<RespinSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion)
        {
            yield return StartCoroutine(delayBeforeReturnControlToUser());
            RunRespinAnimation(onCompletion);
        }

        public System.Collections.IEnumerator delayBeforeReturnControlToUser()
        {
            yield return new UnityEngine.WaitForSeconds(.2f);
        }

        /// <summary>
        /// Started without being awaited by the sticky end path. After one second it puts a new
        /// finishing symbol behind each of the first three cells of the first reel, offset by 4 on
        /// z, and makes it that cell's animated symbol; only rows 0 to 2 are covered, whatever the
        /// reel's size.
        /// </summary>
        private System.Collections.IEnumerator PlaceSymbolsOnLeftColumn()
        {

            yield return new UnityEngine.WaitForSeconds(1);

            for (int i = 0; i < 3; i++)
            {
                UnityEngine.GameObject addedSymbol = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(symbolToChangeToOnFinish);
                addedSymbol.transform.position = reelSystem.reelsList[0].symbolList[i].transform.position + new UnityEngine.Vector3(0, 0, 4);
                reelSystem.reelsList[0].addReelObject(addedSymbol);
                reelSystem.reelsList[0].symbolList[i].setAnimatedSymbol((IAnimatedSymbol)addedSymbol.GetComponent(typeof(IAnimatedSymbol)));
            }
        }

        /// <summary>
        /// Column 0 of symbolsArray is skipped. Every other filled cell gets a fresh finishing
        /// symbol, which is written back into the caller's array, set as that cell's animated
        /// symbol and added to its reel. The coroutine returns after about 3.5 seconds of waits,
        /// and onCompletion fires from a separate coroutine about two seconds after that.
        /// </summary>
        public System.Collections.IEnumerator runEndOfExperienceFromStickyExperience(List<UnityEngine.GameObject> stickySymbols, UnityEngine.GameObject[][] symbolsArray, Action onCompletion, long winAmount, List<UnityEngine.GameObject> additionalStickyPrefabs)
        {
            onStickyCompletion = onCompletion;

            yield return new UnityEngine.WaitForSeconds(1);

            for (int i = 1; i < symbolsArray.Length; i++)
            {
                // The row count comes from column 0, so every column is assumed to have that many
                // rows.
                for (int j = 0; j < symbolsArray[0].Length; j++)
                {
                    if (symbolsArray[i][j] != null)
                    {
                        UnityEngine.GameObject addedSymbol = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(symbolToChangeToOnFinish);
                        addedSymbol.transform.position = symbolsArray[i][j].transform.position + new UnityEngine.Vector3(0, 0, .1f);
                        symbolsArray[i][j] = addedSymbol;
                        reelSystem.reelsList[i].symbolList[j].setAnimatedSymbol((IAnimatedSymbol)symbolsArray[i][j].GetComponent(typeof(IAnimatedSymbol)));
                        reelSystem.reelsList[i].addReelObject(symbolsArray[i][j]);
                    }
                }
            }
            // Each side graphic gets two seconds to play its end animation before it is destroyed.
            foreach (UnityEngine.GameObject purpleSideGraphics in additionalStickyPrefabs)
            {
                purpleSideGraphics.GetComponentInChildren<FieryPhoenixPurpleShineScript>().endAnimation();
                UnityEngine.Object.Destroy(purpleSideGraphics, 2);
            }
            yield return new UnityEngine.WaitForSeconds(1);

            List<Symbol> symbolList = reelSystem.reelsList[0].symbolList;

            for (int i=0; i<symbolList.Count;i++)
            {
                tk2dSprite tempSprite = symbolList[i].GetComponentInChildren<tk2dSprite>();
                tempSprite.SetSprite(SPRITE_TO_TURN_TO);
                Go.addTween(tempSprite.Fade(1, 1));
            }

            // phoenix must be non-null here, so this path needs the intro to have run and
            // runEndExperienceAnimation not to have cleared it. Its sprites fade, its particles
            // are stopped and cleared, and the object is destroyed three seconds later.
            tk2dSprite[] tk2dSprites = phoenix.GetComponentsInChildren<tk2dSprite>();
            foreach (tk2dSprite temp in tk2dSprites)
            {
                Go.addTween(temp.Fade(1, 0));
            }
            phoenix.GetComponentInChildren<UnityEngine.ParticleSystem>().Stop();
            phoenix.GetComponentInChildren<UnityEngine.ParticleSystem>().Clear();
            Go.killAllTweensWithTarget(phoenix.transform);
            phoenixPosChain.destroy();
            phoenixScaleChain.destroy();

            UnityEngine.Object.Destroy(phoenix, 3);

            SoundManager.sharedManager().stopSpinSound(2);
            StartCoroutine(PlaceSymbolsOnLeftColumn());

            // Null entries are skipped. The transition sound is requested once per sticky symbol
            // under the same key, with an interval of 1.
            foreach (UnityEngine.GameObject tempSticky in stickySymbols)
            {
                if (tempSticky != null)
                {
                    tk2dSpriteAnimator animator = tempSticky.GetComponent<tk2dSpriteAnimator>();
                    originalStickyClip = animator.CurrentClip;
                    animator.Play(nameOfStickyTransitionAnimation);

                    SoundManager.sharedManager().playEffectAndBlockForInterval(transitionSoundEffect, "respinTransitionEffect", 1);
                }
            }

            yield return new UnityEngine.WaitForSeconds (.5f);

            SoundManager.sharedManager().playEffectFromClip(winSound);

            yield return new UnityEngine.WaitForSeconds(1);

            // Kept for showWinPopUpIfNeeded, which resets both values.
            experienceWinAmount = winAmount;
            shouldEndRespinWithSticky = true;
            runLastAnimationCoroutine(additionalStickyPrefabs);
        }

        private void runLastAnimationCoroutine(List<UnityEngine.GameObject> additionalStickyPrefabs)
        {
            StartCoroutine(runLastAnimationInnerCoroutine(additionalStickyPrefabs));
        }

        /// <summary>
        /// Waits two seconds, schedules the runner's destruction two seconds after that, then
        /// invokes the stored sticky callback if one is set.
        /// </summary>
        private System.Collections.IEnumerator runLastAnimationInnerCoroutine(List<UnityEngine.GameObject> additionalStickyPrefabs)
        {
            yield return new UnityEngine.WaitForSeconds(2);

            UnityEngine.Object.Destroy(animationRunner.gameObject, 2);

            if (onStickyCompletion != null)
            {
                onStickyCompletion();
            }
        }

        /// <summary>
        /// Calls back before resetting the win state; onCompletion must not be null, since it is
        /// invoked without a check.
        /// </summary>
        public void showWinPopUpIfNeeded(Action onCompletion)
        {
            onCompletion();
            shouldEndRespinWithSticky = false;
            experienceWinAmount = 0;
        }

        public void OnSpinStart()
        {
            
        }
    }
}

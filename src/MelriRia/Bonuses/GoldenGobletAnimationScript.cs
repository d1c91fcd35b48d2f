/*
 * Plays the on-screen sequences of a three-goblet bonus round: a poison vial dripping into a
 * random goblet, goblets rising and swapping places, the queen's pick and the player's pick with
 * their reveals, score and life feedback, and an end popup. Public coroutines mostly start Go
 * tweens and then wait fixed times, so callers can chain them with yield. A popup that stays on
 * screen is tracked in currentHandlerText and finishedTextAnimation, and destroyCurrentTextHolder
 * must clear it before the next result. The queen portrait crossfades between two material
 * textures through tweened properties on this component.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;

namespace MelriRia.Bonuses
{
    /// <summary>
    /// Sprites, prefabs, sounds and scene objects are assigned in the Inspector. The routines
    /// assume three goblets, because they index gobletsArray 0 to 2 directly.
    /// </summary>
    public class GoldenGobletAnimationScript : MonoBehaviour
    {
        /// <summary>
        /// These two shader float names on the queen material are written by the
        /// displacementProperty and blendingProperty setters.
        /// </summary>
        private const string DISPLACEMENT_SHADER_ID = "_DisplacementPower";
        private const string TEXTURE_BLEND_SHADER_ID = "_TexBlend";
        /// <summary>
        /// Go's FloatTweenProperty finds the property on this component by this name, so these
        /// strings must match the C# property names exactly.
        /// </summary>
        private const string DISPLACEMENT_PROPERTY = "displacementProperty";
        private const string BLENDING_PROPERTY = "blendingProperty";

        /// <summary>
        /// switchQueenPicture writes SECOND_TEXTURE directly and changes the main texture by
        /// assigning the renderer's sprite.
        /// </summary>
        private const string FIRST_TEXTURE = "_MainTex";
        private const string SECOND_TEXTURE = "_Tex2";

        /// <summary>
        /// These are tk2d sprite names passed to SetSprite on the goblet content prefab, chosen by
        /// the pick outcome.
        /// </summary>
        private const string GOBLET_CONTENT_GOLD_GRAPE = "goblet_content_gold";
        private const string GOBLET_CONTENT_SILVER_GRAPE = "goblet_content_silver";
        private const string GOBLET_CONTENT_SKULL = "goblet_content_skull";

        public Sprite queenTurnSprite;
        public Sprite playerTurnSprite;
        public Sprite queenWinSprite;
        public Sprite playerWinSprite;
        public Sprite queenPoisonSprite;
        public Sprite playerPoisonSprite;
        public GameObject gameHandlerTextPrefab;
        /// <summary>
        /// The remaining-lives count indexes skullLivesArray after each player loss, so it needs at
        /// least numberOfLives entries.
        /// </summary>
        public GameObject[] skullLivesArray;
        public GameObject[] gobletsArray;
        /// <summary>
        /// The random poison index ranges over poisonPositionsArray, and the same index is then
        /// used in gobletsArray and poisonCloudPositions, so those arrays must be at least as long.
        /// </summary>
        public GameObject[] poisonPositionsArray;
        public GameObject[] poisonCloudPositions;
        public GameObject poisonVialBody;
        public GameObject poisonVialCork;
        public GameObject poisonDropPrefab;
        public GameObject poisonInstantiationPoint;
        public GameObject poisonCloudParticle;
        public GameObject purpleCloudParticle;
        public GameObject mirrorQueen;
        public GameObject queenBackgroundFrame;
        public GameObject gobletContentPrefab;
        public GameObject pointsPrefab;
        public GameObject scoreTextObject;
        public GameObject endGamePopup;
        public GameObject popupStayPosition;
        public GameObject popupPopPosition;
        public Sprite mirrorQueenNatural;
        public Sprite mirrorQueenHappy;
        public Sprite mirrorQueenPick;
        public Sprite mirrorQueenAngry;
        public Sprite frameMirrorBlue;
        public Sprite frameMirrorGreen;
        public Sprite frameGobletBlue;
        public Sprite frameGobletGold;
        public AudioClip grapeSound;
        public AudioClip liftCupSound;
        public AudioClip openBottleSound;
        public AudioClip poisonDropSound;
        public AudioClip skullPoisonSound;
        public AudioClip smokeShuffleSound;

        private ParticleSystem poisonCloudParticleSystem;
        private ParticleSystem purpleCloudParticleSystem;
        private tk2dSprite mirrorQueenSprite;
        /// <summary>
        /// These back the tweened displacementProperty and blendingProperty, so a tween can read
        /// the current value as its start.
        /// </summary>
        private float displacementValue;
        private float blendingValue;
        private Material queenMaterial;
        /// <summary>
        /// This selects which material texture switchQueenPicture replaces next. It flips on every
        /// call.
        /// </summary>
        private bool shouldChangeTextureOne;
        private SpriteRenderer queenBackgroundFrameRenderer;
        /// <summary>
        /// startPlayerTurn sets this, and the player branch of runGobletChosenRoutine reads it for
        /// the grape choice, the points text and the score tween.
        /// </summary>
        private int winAmountForthisRound;
        private int currentScore;
        private TextMeshPro textScore;
        /// <summary>
        /// This starts at GoldenGobletBonus.numberOfLives and drops by one per poisoned player
        /// pick. It also indexes the skull that is removed.
        /// </summary>
        private int numberOfRemainingLives;
        /// <summary>
        /// This holds the popup that was told to stay on screen. finishedTextAnimation is false
        /// only while that popup shrinks aside, so destroyCurrentTextHolder waits for the shrink to
        /// finish.
        /// </summary>
        private GameObject currentHandlerText;
        private bool finishedTextAnimation;

        void Awake()
        {
            // GoldenGobletBonus must sit on this same GameObject. Reading SpriteRenderer.material
            // gives the portrait its own material instance, so the shader changes below affect
            // only this renderer.
            numberOfRemainingLives = GetComponent<GoldenGobletBonus>().numberOfLives;
            textScore = scoreTextObject.GetComponent<TextMeshPro>();
            currentScore = 0;
            queenBackgroundFrameRenderer = queenBackgroundFrame.GetComponent<SpriteRenderer>();
            shouldChangeTextureOne = true;
            queenMaterial = mirrorQueen.GetComponent<SpriteRenderer>().material;
            mirrorQueenSprite = mirrorQueen.GetComponent<tk2dSprite>();
            poisonCloudParticleSystem = poisonCloudParticle.GetComponent<ParticleSystem>();
            purpleCloudParticleSystem = purpleCloudParticle.GetComponent<ParticleSystem>();
        }

        public IEnumerator playPoisonVialAnimationRoutine()
        {
            // Integer Random.Range excludes the upper bound, so the index runs from 0 to Length -
            // 1.
            int gobletNumForPoison = UnityEngine.Random.Range(0, poisonPositionsArray.Length);
            poisonVialBody.transform.parent.transform.position = poisonPositionsArray[gobletNumForPoison].transform.position;
            Vector3 originalBodyPosition = poisonVialBody.transform.localPosition;

            // These scale tweens act on the vial's parent, so the body and the cork grow and
            // shrink together.
            GoTween scaleTween = poisonVialBody.transform.parent.transform.scaleTo(0.125f, new Vector3(1.2f, 1.2f, 1.0f));
            GoTween scaleTweenDown = poisonVialBody.transform.parent.transform.scaleTo(0.05f, new Vector3(1.0f, 1.0f, 1.0f));

            GoTween BodyrotateTween = poisonVialBody.transform.rotationTo(0.15f, Quaternion.Euler(0, 0, -105), true);
            GoTween bodyPositionTween = poisonVialBody.transform.positionTo(0.15f, new Vector3(20, 0, 0), true);
            GoTween corkPositionTween = poisonVialCork.transform.positionTo(0.15f, new Vector3(150, -40, 0), true);
            GoTween corkRotation = poisonVialCork.transform.rotationTo(0.15f, Quaternion.Euler(0, 0, -45), true);

            // The flow starts the four relative tilt and offset tweens together. The chain then
            // runs a 0.125 s pop, a 0.05 s settle, a 0.2 s pause and the 0.15 s flow, 0.525 s in
            // total, which the 0.55 s wait below covers.
            GoTweenFlow flow = new GoTweenFlow();
            flow.insert(0, BodyrotateTween);
            flow.insert(0, corkPositionTween);
            flow.insert(0, corkRotation);
            flow.insert(0, bodyPositionTween);

            GoTweenChain chain = new GoTweenChain();
            chain.append(scaleTween);
            chain.append(scaleTweenDown);
            chain.appendDelay(0.2f);
            chain.append(flow);

            chain.play();

            SoundManager.sharedManager().playEffect(openBottleSound);
            yield return new WaitForSeconds(0.55f);

            GoTween smallVialRightMovementTween = poisonVialBody.transform.positionTo(0.15f, new Vector3(20, 0, 0), true);
            Go.addTween(smallVialRightMovementTween);
            yield return new WaitForSeconds(0.15f);
            // This position is captured after the 0.15 s nudge has run. The return tween below
            // targets the same point, and its handler then sets that point exactly.
            Vector3 vialPositionAfterMove = poisonVialBody.transform.position;
            GameObject poisonDropObject = (GameObject)Instantiate(poisonDropPrefab, poisonInstantiationPoint.transform.position, Quaternion.identity);
            // The drop keeps its own z, so only its x and y move onto the chosen goblet.
            Vector3 poisonDropEndPosition = new Vector3(gobletsArray[gobletNumForPoison].transform.position.x, gobletsArray[gobletNumForPoison].transform.position.y, poisonDropObject.transform.position.z);
            GoTween poisonDropMovement = poisonDropObject.transform.positionTo(0.175f, poisonDropEndPosition);
            // When the drop lands, the cloud is moved over the same goblet index and played, and
            // the drop is destroyed half a second later.
            poisonDropMovement.setOnCompleteHandler(delegate(AbstractGoTween tweenRef)
            {
                SoundManager.sharedManager().playEffect(poisonDropSound);
                poisonCloudParticle.transform.position = poisonCloudPositions[gobletNumForPoison].transform.position;
                poisonCloudParticleSystem.Play();
                Destroy(poisonDropObject, 0.5f);
            });

            GoTween smallVialLeftMovementTween = poisonVialBody.transform.positionTo(0.15f, vialPositionAfterMove);
            smallVialLeftMovementTween.setOnCompleteHandler(delegate(AbstractGoTween tweenRef)
            {
                poisonVialBody.transform.position = vialPositionAfterMove;
            });
            Go.addTween(smallVialLeftMovementTween);
            Go.addTween(poisonDropMovement);
            yield return new WaitForSeconds(0.175f);

            // The rotations and the cork offset are the negatives of the opening ones. The body
            // returns to the local position saved at the start, which also undoes both nudges.
            GoTween BodyrotateBackTween = poisonVialBody.transform.rotationTo(0.15f, Quaternion.Euler(0, 0, 105), true);
            GoTween bodyPositionBackTween = poisonVialBody.transform.localPositionTo(0.15f, originalBodyPosition);
            GoTween corkPositionBackTween = poisonVialCork.transform.positionTo(0.15f, new Vector3(-150, 40, 0), true);
            GoTween corkRotationBack = poisonVialCork.transform.rotationTo(0.15f, Quaternion.Euler(0, 0, 45), true);

            GoTweenFlow flowBack = new GoTweenFlow();
            flowBack.insert(0, BodyrotateBackTween);
            flowBack.insert(0, bodyPositionBackTween);
            flowBack.insert(0, corkPositionBackTween);
            flowBack.insert(0, corkRotationBack);
            flowBack.play();

            yield return new WaitForSeconds(0.5f);
            // Both scale tweens are added to the parent at the same moment, and the second one
            // targets zero scale.
            GoTween scaleTweenBack = poisonVialBody.transform.parent.transform.scaleTo(0.05f, new Vector3(1.2f, 1.2f, 1.0f));
            GoTween scaleTweenDownBack = poisonVialBody.transform.parent.transform.scaleTo(0.125f, new Vector3(0f, 0f, 0f));
            Go.addTween(scaleTweenBack);
            Go.addTween(scaleTweenDownBack);
            yield return new WaitForSeconds(0.2f);
        }

        public IEnumerator playShuffleGobletsAnimationRoutine()
        {
            tk2dSprite gobletSprite = gobletsArray[0].GetComponent<tk2dSprite>();
            // The rise is a quarter of goblet 0's half-height, which is an eighth of its full
            // height. For example, extents.y 40 gives a rise of 10.
            Vector3 positionToMoveBy = new Vector3(0f, gobletSprite.GetBounds().extents.y / 4, 0f);
            // Each rise routine takes 0.55 s before it returns, so goblets 1, 0 and 2 lift one
            // after another before the shuffle starts.
            yield return StartCoroutine(runGobletRiseRoutine(gobletsArray[1], positionToMoveBy));
            yield return StartCoroutine(runGobletRiseRoutine(gobletsArray[0], positionToMoveBy));
            yield return StartCoroutine(runGobletRiseRoutine(gobletsArray[2], positionToMoveBy));
            yield return StartCoroutine(shuffleGoblets());
            // These calls only stop the rotation and floating scripts. No tween moves the goblets
            // back down here.
            runGobletsGoDownRoutine(gobletsArray[1]);
            runGobletsGoDownRoutine(gobletsArray[0]);
            runGobletsGoDownRoutine(gobletsArray[2]);
            yield return new WaitForSeconds(1f);
        }

        private IEnumerator runGobletRiseRoutine(GameObject goblet, Vector3 positionToMoveBy)
        {
            GoTween firstGobletTween = goblet.transform.positionTo(0.3f, positionToMoveBy, true);
            Go.addTween(firstGobletTween);
            SoundManager.sharedManager().playEffect(liftCupSound);
            yield return new WaitForSeconds(0.15f);
            // The rotation and floating coroutines are started on this component, so they run
            // under this object's lifetime rather than the goblet's.
            StartCoroutine(goblet.GetComponent<GoldenGobletRotationScript>().startRotationOnThisObject());
            yield return new WaitForSeconds(0.4f);
            StartCoroutine(goblet.GetComponent<GoldenGobletFloatingScript>().startFloatationOnThisObject());
        }

        private void runGobletsGoDownRoutine(GameObject goblet)
        {
            goblet.GetComponent<GoldenGobletRotationScript>().disableRotation();
            goblet.GetComponent<GoldenGobletFloatingScript>().disableFloatation();
        }

        private IEnumerator shuffleGoblets()
        {
            // All three parent positions are captured before anything moves, so each step has
            // fixed targets. Tracing goblets 0, 1, 2: step one sends them to slots 2, 0, 1; step
            // two to slots 1, 2, 0; step three to slots 0, 1, 2, which is where they started.
            Vector3 rightSide = gobletsArray[2].transform.parent.transform.position;
            Vector3 middle = gobletsArray[1].transform.parent.transform.position;
            Vector3 leftSide = gobletsArray[0].transform.parent.transform.position;

            // Switching the cloud object off and on re-enables it at the start of each shuffle.
            purpleCloudParticle.SetActive(false);
            purpleCloudParticle.SetActive(true);
            runShuffleAccordingToPositions(rightSide, leftSide, middle);
            SoundManager.sharedManager().playEffect(smokeShuffleSound);
            yield return new WaitForSeconds(0.6f);

            runShuffleAccordingToPositions(middle, rightSide, leftSide);
            SoundManager.sharedManager().playEffect(smokeShuffleSound);
            yield return new WaitForSeconds(0.6f);

            runShuffleAccordingToPositions(leftSide, middle, rightSide);
            SoundManager.sharedManager().playEffect(smokeShuffleSound);
            yield return new WaitForSeconds(0.6f);
        }

        /// <summary>
        /// The parents are moved rather than the goblets, so the raise that runGobletRiseRoutine
        /// applied to each goblet stays relative to its new slot. Each 0.6 s tween matches the 0.6
        /// s waits in shuffleGoblets.
        /// </summary>
        private void runShuffleAccordingToPositions(Vector3 firstPosition, Vector3 secondPosition, Vector3 thirdPosition)
        {
            GoTween firstGobletTween = gobletsArray[0].transform.parent.transform.positionTo(0.6f, firstPosition);
            GoTween secondGobletTween = gobletsArray[1].transform.parent.transform.positionTo(0.6f, secondPosition);
            GoTween thirdGobletTween = gobletsArray[2].transform.parent.transform.positionTo(0.6f, thirdPosition);
            firstGobletTween.easeType = GoEaseType.SineInOut;
            secondGobletTween.easeType = GoEaseType.SineInOut;
            thirdGobletTween.easeType = GoEaseType.SineInOut;

            Go.addTween(firstGobletTween);
            Go.addTween(secondGobletTween);
            Go.addTween(thirdGobletTween);
        }

        public IEnumerator showQueenTurn(bool shouldBeWin)
        {
            // The queen gets the poison only when shouldBeWin is true, and then on a 50% roll.
            // Otherwise her pick is always a grape.
            bool shouldQueenTakePoison = false;
            if (shouldBeWin)
            {
                shouldQueenTakePoison = UnityEngine.Random.Range(0, 2) == 1;
            }

            // This popup stays on screen, and runGobletChosenRoutine clears it with
            // destroyCurrentTextHolder before showing the result.
            yield return StartCoroutine(popTextAnimation(queenTurnSprite, true));

            yield return StartCoroutine(switchQueenPicture(mirrorQueenPick, true, frameMirrorBlue));

            int gobletNumber = UnityEngine.Random.Range(0, 3);

            tk2dSprite gobletSprite = gobletsArray[0].GetComponent<tk2dSprite>();
            // This offset is half of the goblet's half-height. runGobletChosenRoutine halves it
            // again for the goblet's rise and doubles it to place the content.
            Vector3 positionToMoveBy = new Vector3(0f, gobletSprite.GetBounds().extents.y/2, 0f);

            Sprite spriteToUseInRoutine;
            // A poison pick glows blue and a grape pick glows gold. The player's turn uses the
            // reverse mapping: gold for a win, blue for a loss.
            if (shouldQueenTakePoison)
            {
                spriteToUseInRoutine = frameGobletBlue;
            }
            else
            {
                spriteToUseInRoutine = frameGobletGold;
            }

            yield return StartCoroutine(runGobletChosenRoutine(gobletsArray[gobletNumber], positionToMoveBy, spriteToUseInRoutine, !shouldQueenTakePoison, false));
        }

        /// <summary>
        /// Both turns share this reveal: glow, rise, spin and float, then content that pops out and
        /// fades. isPlayerTurn chooses between portrait feedback and score or life feedback.
        /// </summary>
        private IEnumerator runGobletChosenRoutine(GameObject goblet, Vector3 positionToMoveBy, Sprite glowSpriteToUse, bool isWinPick, bool isPlayerTurn)
        {
            SpriteRenderer glowRenderer = goblet.GetComponentInChildren<GoldenGobletsGobletScript>().glowSprite;
            glowRenderer.sprite = glowSpriteToUse;
            GoTween fadeInGlow = glowRenderer.Fade(1, 0.75f);
            GoTween fadeOutGlow = glowRenderer.Fade(1, 0);
            GoTweenChain chain = new GoTweenChain();
            chain.append(fadeInGlow);
            chain.appendDelay(1.0f);
            chain.append(fadeOutGlow);
      

            // The goblet rises by half the offset. For example, with extents.y 40 the offset is
            // 20, the goblet rises 10, and the content spawns 40 above the goblet's position and
            // then rises 20 more.
            GoTween firstGobletTween = goblet.transform.positionTo(0.3f, positionToMoveBy / 2, true);
            Go.addTween(firstGobletTween);
            yield return new WaitForSeconds(0.15f);
            chain.play();
            StartCoroutine(goblet.GetComponent<GoldenGobletRotationScript>().startRotationOnThisObject());
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(goblet.GetComponent<GoldenGobletFloatingScript>().startFloatationOnThisObject());

            yield return new WaitForSeconds(0.5f);

            GameObject gobletContent = Instantiate(gobletContentPrefab);
            gobletContent.transform.position = new Vector3(goblet.transform.position.x, goblet.transform.position.y + positionToMoveBy.y * 2, goblet.transform.position.z + 0.1f);
            tk2dSprite contentSprite = gobletContent.GetComponent<tk2dSprite>();

            if (!isPlayerTurn)
            {
                AudioClip clipToUse;
                Sprite frameSprite;
                Sprite mirrorQueenSprite;
                Sprite popupSprite;
                if (isWinPick)
                {
                    // The queen's grape is gold or silver on a 50/50 roll, because her win carries
                    // no amount.
                    if (UnityEngine.Random.Range(0, 2) == 1)
                    {
                        contentSprite.SetSprite(GOBLET_CONTENT_GOLD_GRAPE);
                    }
                    else
                    {
                        contentSprite.SetSprite(GOBLET_CONTENT_SILVER_GRAPE);
                    }

                    clipToUse = grapeSound;
                    frameSprite = frameMirrorBlue;
                    mirrorQueenSprite = mirrorQueenHappy;
                    popupSprite = queenWinSprite;
                }
                else
                {
                    clipToUse = skullPoisonSound;
                    contentSprite.SetSprite(GOBLET_CONTENT_SKULL);
                    frameSprite = frameMirrorGreen;
                    mirrorQueenSprite = mirrorQueenAngry;
                    popupSprite = queenPoisonSprite;
                }

                GoTween contentTween = gobletContent.transform.positionTo(0.3f, positionToMoveBy, true);
                Go.addTween(contentTween);
                SoundManager.sharedManager().playEffect(clipToUse);

                yield return new WaitForSeconds(0.5f);
                // The fade is built now but added only after the 1 s wait, so the content stays
                // fully visible meanwhile. Its handler destroys the object half a second after the
                // fade ends.
                GoTween contentFade = contentSprite.Fade(2f, 0f);
                contentFade.setOnCompleteHandler(delegate(AbstractGoTween tweenRef)
                {
                    Destroy(gobletContent, 0.5f);
                });
                yield return new WaitForSeconds(1f);
                Go.addTween(contentFade);
                runGobletsGoDownRoutine(goblet);
                // The "queen turn" popup left by showQueenTurn is removed before the result popup
                // appears.
                yield return StartCoroutine(destroyCurrentTextHolder(0.15f));
                yield return StartCoroutine(popTextAnimation(popupSprite, false));
                yield return StartCoroutine(switchQueenPicture(mirrorQueenSprite, true, frameSprite));

                // The queen's goblet fades out and its collider is switched off, so it stops
                // receiving collider hits until resetAnimations turns it back on.
                GoTween colorGobletFadeOut = goblet.GetComponent<tk2dSprite>().Fade(1, 0);
                Go.addTween(colorGobletFadeOut);
                goblet.GetComponent<BoxCollider2D>().enabled = false;

                yield return new WaitForSeconds(1f);
                // shouldActivateFrame is false here, so the frame sprite argument is ignored and
                // only the portrait returns to the natural face.
                yield return StartCoroutine(switchQueenPicture(mirrorQueenNatural, false, frameGobletBlue));
            }
                else
                {
                    Sprite popupSprite;
                    AudioClip clipToUse;

                    if (isWinPick)
                    {
                        popupSprite = playerWinSprite;
                        // The gold grape needs strictly more than half of finalWinAmount. For
                        // example, with 100, a win of 60 shows gold and 50 shows silver.
                        if (winAmountForthisRound > GetComponent<GoldenGobletBonus>().finalWinAmount / 2)
                        {
                            contentSprite.SetSprite(GOBLET_CONTENT_GOLD_GRAPE);
                        }
                        else
                        {
                            contentSprite.SetSprite(GOBLET_CONTENT_SILVER_GRAPE);
                        }

                        clipToUse = grapeSound;
                    }
                    else
                    {
                        clipToUse = skullPoisonSound;
                        popupSprite = playerPoisonSprite;
                        contentSprite.SetSprite(GOBLET_CONTENT_SKULL);
                    }

                    GoTween contentTween = gobletContent.transform.positionTo(0.3f, positionToMoveBy, true);
                    Go.addTween(contentTween);

                    SoundManager.sharedManager().playEffect(clipToUse);

                    yield return new WaitForSeconds(0.5f);
                    GoTween contentFade = contentSprite.Fade(2f, 0f);
                    contentFade.setOnCompleteHandler(delegate(AbstractGoTween tweenRef)
                    {
                        Destroy(gobletContent, 0.5f);
                    });
                    yield return new WaitForSeconds(1f);
                    Go.addTween(contentFade);
                    
                    if (isWinPick)
                    {
                        GameObject points = Instantiate(pointsPrefab);
                        points.transform.position = contentSprite.transform.position;
                        points.GetComponent<TextMeshPro>().text = winAmountForthisRound.ToString();

                        GoTweenConfig scoreConfiguration = new GoTweenConfig();
                        // The relative IntTweenProperty adds winAmountForthisRound to score over 2
                        // s, and the score setter refreshes the text on each step. For example, 40
                        // plus a 25 win counts up to 65.
                        IntTweenProperty scoreProperty = new IntTweenProperty("score", winAmountForthisRound, true);
                        scoreConfiguration.addTweenProperty(scoreProperty);
                        GoTween scoreTween = new GoTween(this, 2.0f, scoreConfiguration, delegate(AbstractGoTween tweenRef)
                        {
                        });

                        GoTween scaleUpTween = points.transform.scaleTo(0.3f, Vector3.one);
                        GoTween movePoints = points.transform.positionTo(0.5f, scoreTextObject.transform.position);
                        GoTween scaleDownTween = points.transform.scaleTo(0.2f, Vector3.zero);
                        // The points grow for 0.3 s, fly to the score text for 0.5 s, then shrink
                        // while the counter runs. The chain ends with the 2 s score tween, and its
                        // handler destroys the points. The chain is not awaited, so the reveal
                        // continues alongside it.
                        GoTweenFlow scoreFlow = new GoTweenFlow();
                        scoreFlow.insert(0.0f, scoreTween);
                        scoreFlow.insert(0.0f, scaleDownTween);
                        movePoints.easeType = GoEaseType.SineInOut;
                        GoTweenChain pointsChain = new GoTweenChain();
                        pointsChain.append(scaleUpTween);
                        pointsChain.append(movePoints);
                        pointsChain.append(scoreFlow);
                        pointsChain.setOnCompleteHandler(delegate(AbstractGoTween tweenRef)
                        {
                            Destroy(points, 0.5f);
                        });
                        pointsChain.play();
                    }
                    else
                    {
                        // The count is decremented before indexing, so with 3 lives the losses
                        // remove skull 2, then 1, then 0.
                        numberOfRemainingLives--;
                        GameObject skull = skullLivesArray[numberOfRemainingLives];
                        GoTween shake = skull.transform.shake(0.5f, new Vector3(0.2f, 0.2f, 0.0f), GoShakeType.Position, 1, true);
                        GoTween scale = skull.transform.scaleTo(0.5f, Vector3.zero);
                        GoTweenChain skullChain = new GoTweenChain();
                        skullChain.append(shake);
                        skullChain.append(scale);
                        skullChain.play();
                    }
                    // The player's goblet stays visible and clickable here, unlike the queen's.
                    runGobletsGoDownRoutine(goblet);
                    yield return StartCoroutine(popTextAnimation(popupSprite, false));
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Go tweens this property by its name, "score". Every set also rewrites the score text.
        /// </summary>
        public int score
        {
            get { return currentScore; }
            set
            {
                currentScore = value;
                textScore.text = currentScore.ToString();
            }
        }

        private IEnumerator switchQueenPicture(Sprite spriteToTransferTo, bool shouldActivateFrame, Sprite frameSpriteToUse)
        {
            float targetValueForBlend;
            if(shouldChangeTextureOne)
            {
                targetValueForBlend = 1f;
                // The texture that is not on screen is always the one replaced. Starting at blend
                // 0: the first call loads Tex2 and blends to 1, the second sets the sprite (main
                // texture) and blends to 0, the third loads Tex2 again.
                queenMaterial.SetTexture(SECOND_TEXTURE, spriteToTransferTo.texture);
            }
            else
            {
                targetValueForBlend = 0f;
                mirrorQueen.GetComponent<SpriteRenderer>().sprite = spriteToTransferTo;
            }

            shouldChangeTextureOne = !shouldChangeTextureOne;

            GoTweenChain frameChain = new GoTweenChain();
            GoTweenChain chain = new GoTweenChain();

            if (shouldActivateFrame)
            {
                // The frame fades up, holds for 1 s and fades back down, but only when
                // shouldActivateFrame is set.
                queenBackgroundFrameRenderer.sprite = frameSpriteToUse;
                GoTween frameAlphaUpTween = queenBackgroundFrameRenderer.Fade(0.5f, 0.75f);
                GoTween frameAlphaDownTween = queenBackgroundFrameRenderer.Fade(0.5f, 0f);
                frameChain.append(frameAlphaUpTween);
                frameChain.appendDelay(1);
                frameChain.append(frameAlphaDownTween);
            }

            // Displacement rises for 0.5 s, holds for 0.5 s and falls for 0.5 s, which lasts as
            // long as the 1.5 s blend. The method returns after 1 s while the final 0.5 s keeps
            // playing.
            GoTweenConfig configDisplacementUp = new GoTweenConfig();
            FloatTweenProperty displacementPropUp = new FloatTweenProperty(DISPLACEMENT_PROPERTY, 0.15f);
            configDisplacementUp.addTweenProperty(displacementPropUp);
            // GetComponent returns this same component, so these tweens drive its
            // displacementProperty and blendingProperty setters.
            GoTween displacementTween = new GoTween(GetComponent<GoldenGobletAnimationScript>(), 0.5f, configDisplacementUp, delegate(AbstractGoTween tweenRef)
            {
            });

            GoTweenConfig configDisplacementDown = new GoTweenConfig();
            FloatTweenProperty displacementPropDown = new FloatTweenProperty(DISPLACEMENT_PROPERTY, 0f);
            configDisplacementDown.addTweenProperty(displacementPropDown);
            GoTween displacementTweenDown = new GoTween(GetComponent<GoldenGobletAnimationScript>(), 0.5f, configDisplacementDown, delegate(AbstractGoTween tweenRef)
            {
            });

            GoTweenConfig textureBlendConfig = new GoTweenConfig();
            // The blend uses an absolute target (isRelative false), so it ends at exactly 0 or 1
            // whatever value it starts from.
            FloatTweenProperty blendingProperty = new FloatTweenProperty(BLENDING_PROPERTY, targetValueForBlend, false);
            textureBlendConfig.addTweenProperty(blendingProperty);

            GoTween blendingTween = new GoTween(GetComponent<GoldenGobletAnimationScript>(), 1.5f, textureBlendConfig, delegate(AbstractGoTween tweenRef)
            {
            });

            chain.append(displacementTween);
            chain.appendDelay(0.5f);
            chain.append(displacementTweenDown);
            Go.addTween(blendingTween);
            chain.play();
     
            if (shouldActivateFrame)
            {
                frameChain.play();
            }

            yield return new WaitForSeconds(1f);
        }

        /// <summary>
        /// Each tween step passes through this setter into the shader, which is what animates the
        /// material.
        /// </summary>
        public float displacementProperty
        {
            get
            {
                return displacementValue;
            }
            set
            {
                displacementValue = value;
                queenMaterial.SetFloat(DISPLACEMENT_SHADER_ID, displacementValue);
            }
        }

        public float blendingProperty
        {
            get
            {
                return blendingValue;
            }
            set
            {
                blendingValue = value;
                queenMaterial.SetFloat(TEXTURE_BLEND_SHADER_ID, blendingValue);
            }
        }

        private IEnumerator popTextAnimation( Sprite spriteToUse, bool shouldTextRemain)
        {
            // The flag is reset at the start, so a popup that does not stay never blocks
            // destroyCurrentTextHolder.
            finishedTextAnimation = true;
            GameObject newTextObject = Instantiate(gameHandlerTextPrefab);
            newTextObject.transform.position = popupPopPosition.transform.position;
            SpriteRenderer textSpriteRenderer = newTextObject.GetComponent<SpriteRenderer>();
            textSpriteRenderer.sprite = spriteToUse;

            // Both scale tweens are added at the same moment on the new popup.
            GoTween scaleTween = newTextObject.transform.scaleTo(0.25f, new Vector3(1.0f, 1.0f, 1.0f));
            GoTween scaleTweenDown =  newTextObject.transform.scaleTo(0.1f, new Vector3(0.9f, 0.9f, 1.0f));
            Go.addTween(scaleTween);
            Go.addTween(scaleTweenDown);

            yield return new WaitForSeconds(1f);
            if (shouldTextRemain)
            {
                // A staying popup shrinks to 0.3 and moves to the stay position over 0.35 s. The
                // flag turns true again only when the shrink completes, and the popup becomes
                // currentHandlerText.
                finishedTextAnimation = false;
                GoTween scaletoSmallSize = newTextObject.transform.scaleTo(0.35f, new Vector3(0.3f, 0.3f, 1.0f));
                GoTween moveTextAside = newTextObject.transform.positionTo(0.35f, popupStayPosition.transform.position);
                scaletoSmallSize.setOnCompleteHandler(delegate(AbstractGoTween tweenRef)
                {
                    finishedTextAnimation = true;
                });
                Go.addTween(moveTextAside);
                Go.addTween(scaletoSmallSize);
                currentHandlerText = newTextObject;
                yield return new WaitForSeconds(0.35f);
            }
            else
            {
                // A popup that does not stay shrinks to zero and is destroyed when the shrink
                // ends. The routine returns without waiting for it.
                GoTween scaleDownTween = newTextObject.transform.scaleTo(0.35f, Vector3.zero);
                scaleDownTween.setOnCompleteHandler(delegate(AbstractGoTween tweenRef)
                {
                    Destroy(newTextObject);
                });

                Go.addTween(scaleDownTween);
            }
        }

        private IEnumerator destroyCurrentTextHolder(float durationToDestroy)
        {
            // The loop polls every frame until a staying popup exists and has finished moving
            // aside. A destroyed Unity object compares equal to null, so after one clear the next
            // call waits for a new staying popup, and it keeps waiting if none is ever shown.
            while (currentHandlerText == null || !finishedTextAnimation)
            {
                yield return new WaitForEndOfFrame();
            }
            GoTween scaleDownTween = currentHandlerText.transform.scaleTo(durationToDestroy, Vector3.zero);
            scaleDownTween.setOnCompleteHandler(delegate(AbstractGoTween tweenRef)
            {
                Destroy(currentHandlerText);
            });
            Go.addTween(scaleDownTween);
            yield return new WaitForSeconds(durationToDestroy);
        } 

        public void promptPlayerToChoose()
        {
            // This popup is not awaited and stays on screen. startPlayerTurn removes it first.
            StartCoroutine(popTextAnimation(playerTurnSprite, true));
        }

        public IEnumerator startPlayerTurn(bool shouldThisTurnBeWin, GameObject pickedGoblet, int winAmountThisTurn)
        {
            // The "your turn" popup is cleared before the amount is stored and the reveal starts.
            yield return StartCoroutine(destroyCurrentTextHolder(0.15f));

            winAmountForthisRound = winAmountThisTurn;
            tk2dSprite gobletSprite = pickedGoblet.GetComponent<tk2dSprite>();
            Vector3 positionToMoveBy = new Vector3(0f, gobletSprite.GetBounds().extents.y / 2, 0f);

            Sprite frameColorSprite;
            if (shouldThisTurnBeWin)
            {
                frameColorSprite = frameGobletGold;
            }
            else
            {
                frameColorSprite = frameGobletBlue;
            }

            yield return StartCoroutine(runGobletChosenRoutine(pickedGoblet, positionToMoveBy, frameColorSprite, shouldThisTurnBeWin, true));
            yield return new WaitForSeconds(1f);

            // The check runs after the reveal and the 1 s pause, and it only sets
            // GoldenGobletBonus's shouldEndBonus flag. This class does not end the round itself.
            if (numberOfRemainingLives == 0)
            {
                GetComponent<GoldenGobletBonus>().shouldEndBonus = true;
            }
        }

        public IEnumerator resetAnimations()
        {
            // This undoes the queen turn's fade-out and collider switch-off for every goblet. The
            // 0.25 s wait matches the fade.
            foreach (GameObject goblet in gobletsArray)
            {
                GoTween fadeBack = goblet.GetComponent<tk2dSprite>().Fade(0.25f, 1f);
                Go.addTween(fadeBack);
                goblet.GetComponent<BoxCollider2D>().enabled = true;
            }
            yield return new WaitForSeconds(0.25f);
        }

        public IEnumerator runEndGameRoutine()
        {
            // The popup scales to full size over 1.5 s, and the 2 s wait leaves it on screen for
            // another 0.5 s before the caller resumes.
            GoTween scaleTween = endGamePopup.transform.scaleTo(1.5f, Vector3.one);
            Go.addTween(scaleTween);
            yield return new WaitForSeconds(2f);
        }
    } 
}

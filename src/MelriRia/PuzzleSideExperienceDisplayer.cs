/*
 * Plays the puzzle side experience on a slot machine. It instantiates the puzzle bag prefab, and
 * for each puzzle win it flashes the piece on the reel, opens the bag, flies the piece into the
 * frame, closes the bag and reports the win amount back. A non-zero reward marks the puzzle
 * complete: the completion flip and collect menu play, and after the win is reported the bag
 * resets for a new puzzle. Create builds the displayer and supplies the PuzzleBag and resource tag
 * the other members rely on. The bag is disabled from spin start to spin end.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Collections;

namespace MelriRia
{
	public class PuzzleSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{

        private PuzzleBag puzzleBag;
        private bool isAnimationComplete;
        /// <summary>
        /// Set by AddPieceExperience when the reward is non-zero, and read in the final close
        /// callback to decide whether to reset the bag.
        /// </summary>
        private bool didWinPuzzle;
        private string resourceRequestTag;

        public bool shouldDisableQuickSpin
        {
            get;
            set;
        }

        public bool shouldDisableStopSpin
        {
            get;
            set;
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

        public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue
        {
            get;
            set;
        }

        public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
        {
            
        }

        public IStageData getStageDataByContext(MachineStageDataContext context)
        {
            return null;
        }

        public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
        {

        }

        public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
        {
        }
        
        public void SetOnDisplayWinGain(Action<long> onWinGain)
        {
        }

        /// <summary>
        /// Runs only on the first visit, as recorded in player preferences. It opens the bag with
        /// instructions shown and saves the flag so later visits skip this. It relies on Construct
        /// having run, which Create does right after adding the component and before Unity calls
        /// Start.
        /// </summary>
        private void Start()
        {
            bool didSeePuzzle = PlayerPreferencesWriter.GetBool(PlayerPreferencesWriter.DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY);
            if (!didSeePuzzle)
            {
                this.puzzleBag.Open(null);
                this.puzzleBag.puzzleFrame.ShowInstructions();
                PlayerPreferencesWriter.SetBool(PlayerPreferencesWriter.DID_SEE_PUZZLE_SIDE_EXPERIENCE_KEY, true);
            }
        }

        public void OnMachineExit()
        {
            // piecesLeft is 10 minus the collected count, so 3 collected reports "7"; reward is
            // reported as "0".
            AnalyticsManager.sharedManager().reportEventWithStandardParameters("PUZZLE", new Dictionary<string,string>(){{"eventType", "LEFT_MACHINE"}, {"piecesLeft", (10 - this.puzzleBag.currentPieces).ToString()}, {"reward", "0"}});
        }

        public bool shouldPromptProgressLossOnExit()
        {
            // Any collected piece counts as progress to warn about before leaving.
            return this.puzzleBag.currentPieces > 0;
        }

        /// <summary>
        /// Instantiates the PuzzleBag prefab under parent, adds this displayer to the same object,
        /// and hands it the bag component and the tag.
        /// </summary>
        public static ISideExperienceDisplayer Create(GameObject parent, string resourceRequestTag)
        {
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab("PuzzleBag", PuzzleBag.PUZZLE_BAG_RESOURCE_REQUEST_TAG);
            GameObject puzzleBagObject = (GameObject) GameObject.Instantiate(prefab);
            puzzleBagObject.transform.parent = parent.transform;

            PuzzleSideExperienceDisplayer experienceDisplayer = puzzleBagObject.AddComponent<PuzzleSideExperienceDisplayer>();
            experienceDisplayer.Construct(puzzleBagObject.GetComponent<PuzzleBag>(), resourceRequestTag);
            return experienceDisplayer;
        }

        public bool hasSideExperienceToDisplay(IWin win)
        {
            // Casts directly, so win must implement ISideExperienceWin or an InvalidCastException
            // is thrown.
            ISideExperienceWin sideExperience = (ISideExperienceWin) win;

            if( sideExperience.getSideWinType() == SIDE_WIN_TYPE.PUZZLE_WIN)
            {
                return true;
            }

            return false;
        }

        private void Construct(PuzzleBag puzzleBag, string resourceRequestTag)
        {
            this.puzzleBag = puzzleBag;
            this.resourceRequestTag = resourceRequestTag;
        }

        public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
        {
            // Cleared for each win, so a completion from an earlier win cannot trigger the reset
            // below.
            didWinPuzzle = false;
            ISideExperienceWin sideExperience = (ISideExperienceWin) win;

            if (sideExperience.getSideWinType() == SIDE_WIN_TYPE.PUZZLE_WIN)
            {
                PuzzleSideExperienceWin puzzleWin = (PuzzleSideExperienceWin) win;
                // The win's atlas is applied before anything moves, so the frame items and the
                // completed picture match the piece's postcard.
                this.puzzleBag.puzzleFrame.SetAtlas(puzzleWin.getAtlasName(), this.resourceRequestTag);

                GameObject puzzlePieceGoing = puzzleWin.getPuzzlePieceObject();
                PuzzlePiece puzzlePieceScript = puzzlePieceGoing.GetComponent<PuzzlePiece>();

                puzzleBag.puzzleFrame.HideInstructions();

                // Each step starts only from the previous step's callback. The bag opens after the
                // one-second reel flash and closes once the piece has landed (and the completion
                // experience, if any, has called back). onWinEnd then runs once at the end.
                StartCoroutine( ShowPuzzlePieceOnReel( puzzlePieceScript, delegate()  {

                    // Open up the bag
                    this.puzzleBag.Open(delegate {

                        // Send the pieces to the puzzle bag
                        StartCoroutine(AddPieceExperience(puzzlePieceScript, puzzleWin.getItemID(), puzzleWin, delegate {

                            // Close the box
                            this.puzzleBag.Close(delegate {

                                // Give Control back to SlotMachine
                                onWinEnd(puzzleWin.getWinAmount());

                                // Runs after the bag has closed and onWinEnd has been called,
                                // clearing the frame and showing the instructions and overlay
                                // again for a fresh puzzle.
                                if (this.didWinPuzzle)
                                {
                                    this.puzzleBag.Reset();
                                    this.puzzleBag.puzzleFrame.ShowInstructions();
                                    this.puzzleBag.puzzleFrame.frameOverlay.SetActive(true);
                                }


                            });
                        }));
                    });
                }));
            }
            else
            {
                LogManager.sharedManager.LogError("Wrong win passed to side experience!");
            }

        }

        /// <summary>
        /// Starts the glow and the background fade together, then waits a fixed second before
        /// continuing without waiting on the fade itself.
        /// </summary>
        private IEnumerator ShowPuzzlePieceOnReel(PuzzlePiece puzzlePiece, Action OnComplete)
        {
           
            puzzlePiece.Flash();
            puzzlePiece.FadeBackground();

             
             yield return new WaitForSeconds(1.0f);

             OnComplete();

        }

        // Animate puzzle pieces flying to the bag
        private IEnumerator AddPieceExperience(PuzzlePiece puzzlePiece, string itemID, PuzzleSideExperienceWin sideExperienceWin, Action onEnd)
        {
            // Any non-zero reward is read as completing the puzzle; piece counts and frame state
            // are not checked here.
            bool isWinning = sideExperienceWin.getWinAmount() > 0;

            // Get the new position of 
            Vector3 puzzleItemPosition = this.puzzleBag.getPuzzleItemPosition(itemID);

            // Create The Path
            List<Vector3> nodes = new List<Vector3>();

            // Get the start position and the Frame Edge Position
            Vector3 startPosition = puzzlePiece.puzzlePieceObject.transform.position;

            // Need Two nodes to start otherwise GoKit places the puzzle on a different path
            nodes.Add(puzzlePiece.puzzlePieceObject.transform.position);
            // The start is added twice and the target twice, giving five nodes: start, start,
            // nearest frame edge, target, target. The spline therefore runs through the edge on
            // its way to the frame item.
            nodes.Add(puzzlePiece.puzzlePieceObject.transform.position);

            // Get The Closest Edge to the starting position
            Vector3 frameEdge = this.findClosestFrameEdge(startPosition);

            // Bring the puzzle to the edge first
            Vector3 middlePath = frameEdge;
            nodes.Add(middlePath);

            //Then to its destination
            nodes.Add(puzzleItemPosition);

            // Add an extra node so that GoSpline doesn't fuck up
            nodes.Add(puzzleItemPosition);
             

            GoSpline splineToMiddlePath = new GoSpline(nodes, false);
            splineToMiddlePath.buildPath();

            float movementDuration = 1.5f;

            // Animate the peice all the way to the puzzle
            GoTweenFlow moveChain = new GoTweenFlow();
            // Timing below uses fixed waits: 1.5 seconds of flight plus 0.2 seconds lets the piece
            // settle before the frame flashes.
            GoTween movementTween = puzzlePiece.puzzlePieceObject.transform.FollowPath(movementDuration, splineToMiddlePath);
            movementTween.easeType = GoEaseType.SineInOut;
            moveChain.insert(0, movementTween);
            moveChain.play();

            AudioClip pieceFlySound = ResourceManager.sharedManager.LoadSound("PuzzleBag_piece_fly", PuzzleBag.PUZZLE_BAG_RESOURCE_REQUEST_TAG);
            SoundManager.sharedManager().playEffect(pieceFlySound, null);

            // Wait until piece gets to target
            yield return new WaitForSeconds(movementDuration + 0.2f);

            // Show the bag flash
            this.puzzleBag.puzzleFrame.Flash();
            yield return new WaitForSeconds(0.2f);
            

            AudioClip pieceGotSound = ResourceManager.sharedManager.LoadSound("PuzzleBag_piece_sticks", PuzzleBag.PUZZLE_BAG_RESOURCE_REQUEST_TAG);

            SoundManager.sharedManager().playEffect(pieceGotSound, null);


            // Destroy the piece and show it in the frame
            GameObject.Destroy(puzzlePiece.gameObject);
            // The reel piece is destroyed and replaced by the frame's own item, which pops from
            // 1.2 times its size back to 1 over 0.5 seconds.
            GameObject puzzleItem = this.puzzleBag.AddItem(itemID);
            puzzleItem.transform.localScale = Vector3.one * 1.2f;
            Go.addTween(puzzleItem.transform.scaleTo( 0.5f, Vector3.one, false));


            if (isWinning)
            {
                // ShowCompletePuzzle resets the frame, so the individual items are hidden and only
                // the completed picture remains.
                this.puzzleBag.puzzleFrame.ShowCompletePuzzle();
                yield return new WaitForSeconds(1);

                AudioClip puzzleBagCompleteSound = ResourceManager.sharedManager.LoadSound("PuzzleBag_complete", PuzzleBag.PUZZLE_BAG_RESOURCE_REQUEST_TAG);
                SoundManager.sharedManager().playEffect(puzzleBagCompleteSound, null);

                didWinPuzzle = true;
                this.puzzleBag.puzzleFrame.frameOverlay.SetActive(false);

                // onEnd is passed on, so closing the bag, onWinEnd and the reset all wait for the
                // bag's completion experience to call back.
                this.puzzleBag.ShowCompleteExperience(sideExperienceWin.getWinAmount(), delegate {
                    onEnd();
                    });
            }
            else
            {
                yield return new WaitForSeconds(1);
                onEnd();
            }

        }

        /// <summary>
        /// Returns the position of the nearest edge by straight-line distance. Ties keep the first
        /// listed edge, and an empty list yields Vector3.zero.
        /// </summary>
        private Vector3 findClosestFrameEdge(Vector3 position)
        {
            float bestDistance = float.MaxValue;
            Vector3 closestEdge = Vector3.zero;

            // Find the closest edge of the puzzle frame
            foreach (GameObject gameObject in this.puzzleBag.puzzleFrame.puzzleFrameEdges)
            {
                float dist = Vector3.Distance(gameObject.transform.position, position);

                if (dist < bestDistance)
                {
                    bestDistance = dist;
                    closestEdge = gameObject.transform.position;
                }
            }

            return closestEdge;
        }

        // Disable the side experience bag when a new spin starts (e.g. if the player is in auto spin mode)
        public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
        {
            this.puzzleBag.setIsEnabled(false);
        }

        public void DisplaySideExperienceOnSpinEnd()
        {
            this.puzzleBag.setIsEnabled(true);
        }

        public void DisplayInitialState(ResultSet spinResult)
        {
        }
    }
}

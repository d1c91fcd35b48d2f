/*
 * Drives the postcard puzzle frame inside the bag. It shows or hides one sprite object per
 * collected piece, moves the sprites onto a named postcard atlas, and plays the completion flip
 * that ends on a collect menu. Start wires the collect button and calls Reset, so every piece, the
 * completed picture, the card back and the menu begin hidden. CompleteExperience stores an end
 * callback, and onCollect runs it once when the button is clicked. Items are looked up by itemID
 * in the inspector-filled puzzleFrameItems list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class PuzzleFrame : MonoBehaviour
    {
        // Images
        public GameObject postcardBack;
        public GameObject completeObject;

        // Complete Menu
        public GameObject CollectMenu;
        public GameObject collectButtonObject;
        public GameObject collectTextAmountObject;

        // Screen Flashes
        public SpriteRenderer flashScreen;

        // Instructions
        public GameObject instructions;

        // Frame overlay
        public GameObject frameOverlay;

        // Item Assets
        public List<PuzzleFrameItem> puzzleFrameItems = new List<PuzzleFrameItem>();


        /// <summary>
        /// Positions a piece may pass through on its flight into the frame; the displayer picks the
        /// nearest one.
        /// </summary>
        public List <GameObject> puzzleFrameEdges;

        private ITextComponent collectTextAmountLabel;

        /// <summary>
        /// Set by CompleteExperience and consumed by onCollect; it is null whenever no completion
        /// is waiting for the collect button.
        /// </summary>
        private Action onCollectExperienceEnd;

        private void Start()
        {
            tk2dUIItem collectButtonItem = collectButtonObject.GetComponent<tk2dUIItem>();

            collectButtonItem.OnClick += onCollect;
            collectTextAmountLabel = (ITextComponent) collectTextAmountObject.GetComponent(typeof(ITextComponent));

            Reset();
        }

        public void ShowInstructions()
        {
            instructions.SetActive(true);
        }

        public void HideInstructions()
        {
            instructions.SetActive(false);
        }

        /// <summary>
        /// Loads the prefab named name plus "_postcard_atlas" and moves each frame item and the
        /// completed picture onto its sprite collection. Each sprite keeps its current name, so the
        /// new atlas must hold sprites with the same names. If the prefab has no collection,
        /// nothing changes.
        /// </summary>
        public void SetAtlas(string name, string resourceRequestTag)
        {
            GameObject atlasPrefab = ResourceManager.sharedManager.LoadPrefab(name + "_postcard_atlas", PuzzleBag.PUZZLE_BAG_RESOURCE_REQUEST_TAG);
            tk2dSpriteCollectionData collection = atlasPrefab.GetComponent<tk2dSpriteCollectionData>();

            if( collection != null )
            {
                // Set the atlas for the frame items
                foreach( PuzzleFrameItem item in puzzleFrameItems )
                {
                    tk2dSprite itemSprite = item.itemObject.GetComponent<tk2dSprite>();
                    itemSprite.SetSprite(collection, itemSprite.CurrentSprite.name);
                }

                // Set the atlas for the complete object
                tk2dSprite completeSprite = completeObject.GetComponent<tk2dSprite>();
                completeSprite.SetSprite(collection, completeSprite.CurrentSprite.name);
            }
        }

        public void Reset()
        {
            // Hide all of the Items
            foreach (PuzzleFrameItem item in puzzleFrameItems)
            {
                item.itemObject.SetActive(false);
            }

            // Hide Complete Images
            completeObject.SetActive(false);
            tk2dSprite completeItemSprite = completeObject.GetComponent<tk2dSprite>();
            // CompleteExperience disables this sprite halfway through the flip, so it is turned
            // back on here for the next puzzle.
            completeItemSprite.enabled = true;

            postcardBack.SetActive( false );

            // Hide Complete Ui
            CollectMenu.SetActive(false);
        }

        private void onCollect()
        {
            // Must give back the control back to the puzzle
            if (onCollectExperienceEnd != null)
            {
                onCollectExperienceEnd();
                // Cleared after the call, so further clicks do nothing until the next completion
                // stores a callback.
                onCollectExperienceEnd = null;
            }
        }

        /// <summary>
        /// Returns the first item whose itemID matches, so the caller can animate the object it
        /// just made visible.
        /// </summary>
        public GameObject ShowItem(string itemID)
        {
            PuzzleFrameItem item = puzzleFrameItems.Find(delegate (PuzzleFrameItem item2) {
                return item2.itemID == itemID;
            });

            if (item == null)
            {
                LogManager.sharedManager.LogError("PuzzleFrame could not find itemID:" + itemID);
            }

            item.itemObject.SetActive(true);
            return item.itemObject;
        }

        public void HideItem(string itemID)
        {
            PuzzleFrameItem item = puzzleFrameItems.Find(delegate (PuzzleFrameItem item2) {
                return item2.itemID == itemID;
            });

            item.itemObject.SetActive(false);
        }

        /// <summary>
        /// Gives the world position the flying piece should land on; itemID must match a listed
        /// item.
        /// </summary>
        public Vector3 getPuzzleItemPositon(string itemID)
        {
            PuzzleFrameItem item = puzzleFrameItems.Find(delegate (PuzzleFrameItem item2) {
                return item2.itemID == itemID;
            });

            return item.itemObject.transform.position;
        }

        public void showCompleteExperience(Action OnEnd, long winAmount)
        {
            this.CompleteExperience(OnEnd, winAmount);
        }

        /// <summary>
        /// Fades the flash sprite to full opacity over 0.2 seconds and then back to transparent
        /// over another 0.2, as one sequential chain.
        /// </summary>
        public void Flash()
        {
            GoTweenChain chain = new GoTweenChain();
            chain.append(this.flashScreen.Fade(0.2f, 1f));
            chain.append(this.flashScreen.Fade(0.2f, 0f));
            chain.play();
        }

        public void ShowCompletePuzzle()
        {
            Reset();
            completeObject.SetActive(true);
        }

        /// <summary>
        /// Tweens the completed picture to scale (0, 1, 0) over 0.5 seconds, then back to (1, 1, 1)
        /// from 0.5 seconds into the flow. When the first half ends, the front sprite is hidden,
        /// the card back and collect menu appear, and the label shows the formatted winAmount. The
        /// end callback is only stored here and waits for onCollect.
        /// </summary>
        private void CompleteExperience(Action onEnd, long winAmount)
        {
            // Animate the finished puzzle
            GoTweenFlow collapsePuzzleFromInChain = new GoTweenFlow();
            GoTween scaleYTween = this.completeObject.transform.scaleTo(0.5f, new Vector3(0, 1), false);

            scaleYTween.setOnCompleteHandler((AbstractGoTween tween) =>
            {
                // Halfway through the collapse, switch the postcards to show the back
                tk2dSprite completeItemSprite = completeObject.GetComponent<tk2dSprite>();
                completeItemSprite.enabled = false;

                postcardBack.SetActive( true);

                CollectMenu.SetActive(true);
                this.collectTextAmountLabel.text = Tools.getNumericFormatString(winAmount);
            });

            // Collapse the puzzle
            collapsePuzzleFromInChain.insert(0, scaleYTween);

            // Scale it back up
            collapsePuzzleFromInChain.insert(0.5f, this.completeObject.transform.scaleTo(0.5f, Vector3.one, false));
            collapsePuzzleFromInChain.play();
            onCollectExperienceEnd = onEnd;
        }

        public int getTotalNumberOfPieces()
        {
            return this.puzzleFrameItems.Count;
        }

    }

    /// <summary>
    /// Serializable so Unity can show and save the list entries in the inspector, pairing a piece
    /// id with the object it reveals.
    /// </summary>
    [Serializable]
    public class PuzzleFrameItem
    {
        public string itemID;
        public GameObject itemObject;
    }
}

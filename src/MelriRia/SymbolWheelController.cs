/*
 * Drives a wheel of symbols. On Start each symbol gets an item_0N sprite and the symbols'
 * positions are shuffled. Spin slides the static prize reel off screen and loops a blurred reel
 * across. StopSpin then reshuffles, swaps the symbol stored by Setup into the slot at
 * SymbolIndexCannonXPosition, restores the prize reel and raises onComplete. GetCannonSymbolIndex
 * lets callers find which symbol sits in that slot.
 */
namespace MelriRia
{
    using UnityEngine;
    using System.Collections;
    using System;
    using System.Collections.Generic;

    public class SymbolWheelController : MonoBehaviour
    {
        /// <summary>
        /// The list order stays fixed and only the objects' local positions are permuted; index i
        /// always uses sprite item_0(i+1).
        /// </summary>
        public List<GameObject> symbols;
        private int chosenSymbol;
        public Action onComplete;
        public GameObject prizeReel;
        public GameObject blurredPrizeReel;
        public GameObject prizeReelStartPosition;
        public GameObject prizeReelOutOfScreenPosition;
        public GameObject blurredReelStartPosition;
        /// <summary>
        /// Target x for one blurred pass; after each pass the reel snaps back to its start
        /// position.
        /// </summary>
        public float blurredReelWidth = -1483;
        /// <summary>
        /// Must equal one symbol slot's local x exactly, because GetCannonSymbolIndex compares with
        /// ==.
        /// </summary>
        public float SymbolIndexCannonXPosition;
        bool spinBlurredReel = true;

        void Start()
        {
            for (int i = 0; i < this.symbols.Count; i++)
            {
                this.symbols[i].GetComponent<tk2dSprite>().SetSprite("item_0" + (i + 1).ToString());
            }
            this.ShuffleList();
        }

        /// <summary>
        /// Swaps local positions between each index and a random index in [i, Count). Symbols trade
        /// places on screen while their list indices stay unchanged.
        /// </summary>
        void ShuffleList()
        {
            for (int i = 1; i < this.symbols.Count; i++)
            {
                var aux = this.symbols[i].transform.localPosition;
                var randomIndexToSwapWith = UnityEngine.Random.Range(i, this.symbols.Count);
                this.symbols[i].transform.localPosition = this.symbols[randomIndexToSwapWith].transform.localPosition;
                this.symbols[randomIndexToSwapWith].transform.localPosition = aux;
            }
        }

        public void Setup(int chosenSymbol)
        {
            this.chosenSymbol = chosenSymbol;
        }

        /// <summary>
        /// Reshuffles, then finds the symbol whose GameObject is named symbol_&lt;chosenSymbol&gt;
        /// and trades its position with whatever sits at the cannon's x. If no name matches, index
        /// 0 is moved there instead.
        /// </summary>
        void putChosenSymbolInFinalPosition(int chosenSymbol)
        {
            this.ShuffleList();

            int chosenSymbolIndex = 0;

            for (int i = 0; i < this.symbols.Count; i++)
            {
                if (this.symbols[i].name == "symbol_" + chosenSymbol.ToString())
                {
                    chosenSymbolIndex = i;
                }
            }

            var symbolIndexCannon = this.GetCannonSymbolIndex();
            var auxStartPos = this.symbols[chosenSymbolIndex].transform.localPosition;
            this.symbols[chosenSymbolIndex].transform.localPosition = this.symbols[symbolIndexCannon].transform.localPosition;
            this.symbols[symbolIndexCannon].transform.localPosition = auxStartPos;
        }

        /// <summary>
        /// Returns the last symbol whose local x equals SymbolIndexCannonXPosition exactly, or 0 if
        /// none does.
        /// </summary>
        public int GetCannonSymbolIndex()
        {
            var symbolIndex = 0;
            for (int i = 0; i < this.symbols.Count; i++)
            {
                if (this.symbols[i].transform.localPosition.x == this.SymbolIndexCannonXPosition)
                {
                    symbolIndex = i;
                }
            }
            return symbolIndex;
        }

        /// <summary>
        /// The blurred reel first moves to its start over 1 s with a BackIn ease, and the spin loop
        /// only begins when that tween completes. The prize reel leaves over the same second.
        /// </summary>
        public void Spin()
        {
            this.prizeReel.gameObject.SetActive(true);
            this.blurredPrizeReel.gameObject.SetActive(true);

            var hideReelTween = this.blurredPrizeReel.transform.localPositionTo(1f, this.blurredReelStartPosition.transform.localPosition, false);
            hideReelTween.easeType = GoEaseType.BackIn;
            hideReelTween.setOnCompleteHandler(delegate (AbstractGoTween tween)
            {
                StartCoroutine(this.performBlurredReelSpin());
            });

            var prizeReelTween = this.prizeReel.transform.localPositionTo(1f, this.prizeReelOutOfScreenPosition.transform.localPosition, false);
            prizeReelTween.easeType = GoEaseType.BackIn;
        }

        IEnumerator performBlurredReelSpin()
        {
            var spinTime = 0.5f;
            // Each 0.5 s pass moves the reel to x = blurredReelWidth, keeping y and z, then jumps
            // back to the start. Passes repeat while spinBlurredReel is true.
            while (this.spinBlurredReel)
            {
                var spinBlurredTween = this.blurredPrizeReel.transform.localPositionTo(spinTime, new Vector3(this.blurredReelWidth, blurredPrizeReel.transform.localPosition.y, this.blurredPrizeReel.transform.localPosition.z), false);
                yield return new WaitForSeconds(spinTime);
                spinBlurredTween.complete();
                this.blurredPrizeReel.transform.localPosition = this.blurredReelStartPosition.transform.localPosition;
            }
        }

        public void StopSpin()
        {
            // The chosen symbol is placed before onComplete fires, so a handler calling
            // GetCannonSymbolIndex gets the chosen symbol.
            this.putChosenSymbolInFinalPosition(this.chosenSymbol);
            // Clearing the flag lets the spin loop end after its current pass.
            this.spinBlurredReel = false;
            this.StopCoroutine(this.performBlurredReelSpin());
            this.blurredPrizeReel.SetActive(false);
            this.prizeReel.transform.localPosition = this.prizeReelStartPosition.transform.localPosition;

            if (this.onComplete != null)
            {
                this.onComplete();
            }
        }

    }
}

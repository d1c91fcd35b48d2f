/*
 * Starts the floating win-amount display for each line win. The constructor loads the
 * "LineWinAmountText" prefab under the given resource tag and reads its display delay. Each
 * positive win then gets its own instance, whose ILineWinScale component receives the delay,
 * amount, sound callback, position, shared amount list and end callback. A win of zero or less
 * skips the display and reports 0 to the callback at once.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
    public class LineWinGainAnimator : ILineWinGainAnimation
    {

        private Vector3 winTextPosition;
        private long currentWinAmount;
        private float delayBeforeDisplayingLineWin;
        private GameObject lineWinAmountPrefab;
        /// <summary>
        /// Every started animation receives this same list, with its own win appended before it
        /// starts.
        /// </summary>
        private List<long> winAmountTweens = new List<long>();
        private string resourceRequestTag = string.Empty;

        public LineWinGainAnimator(Vector3 winTextPosition, string resourceRequestTag)
        {
            this.resourceRequestTag = resourceRequestTag;
            this.winTextPosition = winTextPosition;

            lineWinAmountPrefab = ResourceManager.sharedManager.LoadPrefab("LineWinAmountText", resourceRequestTag);

            LineWinGainAnimationData data = lineWinAmountPrefab.GetComponent<LineWinGainAnimationData>();
            if (data != null)
            {
                // If the prefab has no LineWinGainAnimationData, the delay stays 0.
                delayBeforeDisplayingLineWin = data.DelayBeforeDisplayingLineWin;
            }
        }

        #region ILineWinGainAnimation

        public void Reset()
        {
            // Sets each entry to 0 without removing it, so the list keeps its length.
            for (int i = 0; i < winAmountTweens.Count; i++)
            {
                winAmountTweens[i] = 0;
            }
        }

        public Action OnPlayLineWinSound
        {
            get;
            set;
        }

        public void ShowLineWinGain(long win, Action<long> onWinGainEnd)
        {
            if(win > 0)
            {
                winAmountTweens.Add(win);
                GameObject lineWinAmountPrefab = ResourceManager.sharedManager.LoadPrefab("LineWinAmountText", resourceRequestTag);
                GameObject lineWinAmountGO = UnityEngine.GameObject.Instantiate(lineWinAmountPrefab) as GameObject;
                ILineWinScale animator = lineWinAmountGO.GetComponent<ILineWinScale>();
                animator.StartAnimation(delayBeforeDisplayingLineWin, win, OnPlayLineWinSound, winTextPosition, winAmountTweens, onWinGainEnd);
            }
            else 
            {
                onWinGainEnd(0);
            }
        }

        #endregion
    }
}

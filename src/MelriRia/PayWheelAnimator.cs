/*
 * Plays the reward-from-symbol sequence. StartAnimation runs a coroutine that first boxes each
 * rewarding symbol, then creates the pay wheel from the payWheel prefab, spins it to the reward
 * index, plays its win animation, destroys it and finally calls onComplete. init must run before
 * StartAnimation, because it creates the line drawer and the line list that the boxes use. The
 * sequence is paced only by fixed waits of 3, 2, 11.5 and 4 seconds, so onComplete fires about
 * 20.5 seconds after the start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

namespace MelriRia
{
    public class PayWheelAnimator : MonoBehaviour,IRewardFromSymbolAnimator
    {
        private LineDrawer m_LineDrawer;
        private string m_MachineTag;
        private List<Vectrosity.VectorLine> m_Lines;
		public GameObject payWheel;
		private PayWheelAnimationController payWheelAnimationController;

        /// <summary>
        /// Subtracted from z once for the box corners and again from the line object's position, so
        /// each box ends 0.02 in front of its symbol along negative z.
        /// </summary>
        private float Z_VALUE_OFFSET = 0.01f;
        public float Y_OFFSET_INTRO_ANIMATION = -600;
		public void init(string machineTag)
        {
            m_MachineTag = machineTag;

            m_Lines = new List<Vectrosity.VectorLine>();
            m_LineDrawer = new LineDrawer(m_MachineTag, false);
        }

        public void StartAnimation(List<RewardFromSymbolSideExperienceSymbolData> symbolList, RewardFromSymbolSideExperienceResultData resultData, Action onComplete)
        {
            StartCoroutine(startAnimation(symbolList, resultData, onComplete));
        }

        IEnumerator startAnimation(List<RewardFromSymbolSideExperienceSymbolData> symbolList, RewardFromSymbolSideExperienceResultData resultData, Action onComplete)
        {
			drawWinAnimation(symbolList);
			yield return new WaitForSeconds (3);
			GameObject payWheelObject = Instantiate(payWheel);
			payWheelObject.transform.SetParent (this.transform);
			payWheelAnimationController = payWheelObject.GetComponent<PayWheelAnimationController>();
			payWheelAnimationController.init (resultData);
			yield return new WaitForSeconds(2);
			// The next step waits only for the fixed 11.5 seconds below; nothing here listens for
			// the wheel to stop.
			payWheelAnimationController.SpinWheel (10, resultData.m_Reward.index);
			yield return new WaitForSeconds (11.5f);
			payWheelAnimationController.playWinAnimation (0.25f);
			yield return new WaitForSeconds (4);
            payWheelAnimationController.DestroyWheel();
            onComplete.Invoke();
        }

        void drawWinAnimation(List<RewardFromSymbolSideExperienceSymbolData> symbolList)
        {
            foreach (var item in symbolList)
            {
                Symbol symbol = item.symbol;
                Reel reel = item.reel;
                Bounds viewportBounds = reel.getViewportBounds();
                Vector3 symbolBounds = symbol.getSymbolBounds();
                Vector3 symbolPosition = symbol.getSymbolPosition();
                Vector2 symbolDimentions = new Vector2(reel.getSymbolWidth(), reel.getSymbolHeight());

                // Top-left corner is the centre minus half the width and plus half the height.
                // Example: centre y 100 and height 80 give top 140 and bottom 60; a viewport
                // centre of 90 with extent 40 gives limits 130 and 50, so the top is clamped to
                // 130 and the bottom stays at 60.
                Vector3 start = new Vector3(symbolPosition.x- symbolDimentions.x/2, symbolPosition.y+ symbolDimentions.y/2, symbolPosition.z-Z_VALUE_OFFSET);

                float maxHeight = viewportBounds.center.y + viewportBounds.extents.y;
                if (maxHeight < start.y)
                {
                    start.Set(start.x, maxHeight, start.z);
                }

                float minHeight = viewportBounds.center.y - viewportBounds.extents.y;

                Vector3 end = new Vector3(symbolPosition.x+ symbolDimentions.x/2, symbolPosition.y- symbolDimentions.y/2, symbolPosition.z - Z_VALUE_OFFSET);

                if (end.y < minHeight)
                {
                    end.Set(end.x, minHeight, end.z);
                }
                Vectrosity.VectorLine line = m_LineDrawer.DrawSquare(start, end, Color.white, LineDrawer.r_DefaultLineWidth, false);
                // A null line from the drawer is skipped; kept lines go into m_Lines, which this
                // code only ever adds to.
                if (line != null)
                {
                    line.vectorObject.transform.position += new Vector3(0, 0, -Z_VALUE_OFFSET);
                    m_Lines.Add(line);

                }

            }
        }
    }
}

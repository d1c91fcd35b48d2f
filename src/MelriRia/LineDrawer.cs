/*
 * Draws win lines and square outlines with Vectrosity, and spawns fireball and trail prefabs that
 * animate along those shapes. The constructor fixes a resource tag handed to every fireball. It
 * also fixes whether output goes to LAYER_3D, using the "Late" material and prefab variants.
 * Static drawing clamps the width and builds a continuous line. A square is either drawn as a
 * closed five-point line or traced by fireballs. Special wins spawn one untracked fireball, while
 * scatter buildup spawns four tracked in fireBalls so stopSquareAnimation can stop them.
 * startLineAnimation spawns a trail object and relays its completion through
 * onLineAnimationEndEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

namespace MelriRia
{
    public class LineDrawer
    {
        /// <summary>
        /// Acts as the minimum line width. Smaller requested widths are raised to this value.
        /// </summary>
        public const int r_DefaultLineWidth = 7;

        /// <summary>
        /// Tracks only scatter-buildup fireballs. It is cleared at the start of each buildup and by
        /// stopSquareAnimation.
        /// </summary>
        private List<FireBallMovement> fireBalls = new List<FireBallMovement>();
        /// <summary>
        /// The layer given to lines and fireball hierarchies when drawing in the 3D layer is
        /// enabled.
        /// </summary>
        private int LAYER_3D = 11;
        private bool m_ShouldDrawIn3dLayer;

		public event AnimationComplete onLineAnimationEndEvent;

        /// <summary>
        /// The tag is passed to each fireball through setResourceRequestTag. startLineAnimation
        /// uses its own parameter of the same name instead.
        /// </summary>
        public LineDrawer(string resourceRequestTag, bool shouldDrawIn3dLayer = false)
        {
            this.resourceRequestTag = resourceRequestTag;
            m_ShouldDrawIn3dLayer = shouldDrawIn3dLayer;
        }

        private string resourceRequestTag;

        public VectorLine DrawLine(Vector3[] i_Points, Color i_Color, float i_Width)
        {
			// Loaded on every call. The Late variant replaces it when drawing in the 3D layer.
			Material lineCustomMat = (Material)Resources.Load("Materials/NeonLineMat");
            if (m_ShouldDrawIn3dLayer)
            {
                lineCustomMat = (Material)Resources.Load("Materials/NeonLineMatLate");
            }
			// For example, a width of 4 becomes 7, while 10 stays 10.
			if(i_Width < r_DefaultLineWidth)
			{
				i_Width = r_DefaultLineWidth;
			}
			// Continuous type with a five-point array draws four segments, points 0-1, 1-2, 2-3 and
			// 3-4, a closed outline when the last point repeats the first.
			VectorLine fireLine = new VectorLine("line", i_Points, i_Color, lineCustomMat, i_Width, LineType.Continuous, Joins.Fill);
			fireLine.continuousTexture = true;
			// Draw3D renders the line in world space rather than as a screen overlay.
			fireLine.Draw3D();

            if (m_ShouldDrawIn3dLayer)
            {
                // The layer is set on the drawn line's GameObject after drawing.
                fireLine.vectorObject.layer = LAYER_3D;
            }

            return fireLine;
        }

		/// <summary>
		/// Builds the line exactly as DrawLine does, including the material choice, width clamp and
		/// layer.
		/// </summary>
		public VectorLine DrawLineForFirstShow(Vector3[] i_Points, Color i_Color, float i_Width, float i_Duration)
		{
			Material lineCustomMat = (Material)Resources.Load("Materials/NeonLineMat");
            if (m_ShouldDrawIn3dLayer)
            {
                lineCustomMat = (Material)Resources.Load("Materials/NeonLineMatLate");
            }

			if(i_Width < r_DefaultLineWidth)
			{
				i_Width = r_DefaultLineWidth;
			}
			VectorLine fireLine = new VectorLine("line", i_Points, i_Color, lineCustomMat, i_Width, LineType.Continuous, Joins.Fill);
			fireLine.continuousTexture = true;
			fireLine.Draw3D();

            if (m_ShouldDrawIn3dLayer)
            {
                fireLine.vectorObject.layer = LAYER_3D;
            }
			return fireLine;
		} 

		/// <summary>
		/// Derives the other two corners from the two given points, all at bottomRight.z. For
		/// example, topLeft (0,2) and bottomRight (4,0) give lowerLeft (4,2) and lowerRight (0,0).
		/// The animated path returns null and ignores colour and width, so callers must expect null
		/// when animateSquare is true.
		/// </summary>
		public VectorLine DrawSquare( Vector3 topLeft, Vector3 bottomRight, Color i_Color, float i_Width, bool animateSquare)
		{
			Vector3 lowerLeft = new Vector3 (bottomRight.x, topLeft.y, bottomRight.z);
			Vector3 lowerRight = new Vector3 (topLeft.x, bottomRight.y, bottomRight.z);

			if(animateSquare)
			{
				// Corners are passed so the fireball runs (0,0), (0,2), (4,2), (4,0) in the
				// example above. It uses a speed of 0.8, one repetition, and sound on.
				startSquareAnimation(lowerRight, topLeft, lowerLeft, bottomRight,0.8f,1,true,FireLineDrawEvent.FIRE_LINE_DRAW_SPECIAL_WIN);
				return null;
			}
			else
			{
				// The points run around the rectangle and return to the start, closing the
				// outline. Reordering the points changes which edges appear.
				VectorLine line = DrawLine(new Vector3[]{ lowerRight, topLeft, lowerLeft, bottomRight, lowerRight },i_Color, i_Width);
                if (m_ShouldDrawIn3dLayer)
                {
                    line.vectorObject.layer = LAYER_3D;
                }
                return line;
			}
		}

		/// <summary>
		/// The prefab is chosen by event type. Any other event type, or a failed load, leaves it
		/// null and the method returns without spawning anything.
		/// </summary>
		public void startSquareAnimation(Vector3 bottomLeft, Vector3 topLeft,Vector3 topRight, Vector3 bottomRight,float speed,int repetitions,bool playSound, FireLineDrawEvent eventType)
		{ 
			GameObject fireBallPrefab = null;
			switch(eventType)
			{
			case FireLineDrawEvent.FIRE_LINE_DRAW_SCATTER_BUILDUP:
				fireBallPrefab = (GameObject)Resources.Load("Prefabs/Effect_Fireball_trail_with_smoke");
				break;
			case FireLineDrawEvent.FIRE_LINE_DRAW_SPECIAL_WIN:
                if (m_ShouldDrawIn3dLayer)
                {
                    fireBallPrefab = (GameObject)Resources.Load("Prefabs/Effect_Fireball_trail_late");
                }
                else
                {
                    fireBallPrefab = (GameObject)Resources.Load("Prefabs/Effect_Fireball_trail");
                }
				break;
			}

			if(fireBallPrefab == null) return;

			// A special win spawns a single fireball that is not added to fireBalls, so
			// stopSquareAnimation does not reach it.
			if(eventType == FireLineDrawEvent.FIRE_LINE_DRAW_SPECIAL_WIN)
			{
				GameObject one = GameObject.Instantiate(fireBallPrefab) as GameObject;
                if (m_ShouldDrawIn3dLayer)
                {
                    one.SetLayerRecursively(LAYER_3D);
                }
				FireBallMovement moveScriptOne = one.GetComponent<FireBallMovement>();
				moveScriptOne.setResourceRequestTag(resourceRequestTag);
				moveScriptOne.LowerLeftCorner = bottomLeft;
				moveScriptOne.UpperLeftCorner = topLeft;
				moveScriptOne.UpperRightCorner = topRight;
				moveScriptOne.LowerRightCorner = bottomRight;
				moveScriptOne.Speed = speed;
				moveScriptOne.Repetitions = repetitions;
				moveScriptOne.PlaySound = playSound;
				moveScriptOne.startMoving();

			}
			else if(eventType == FireLineDrawEvent.FIRE_LINE_DRAW_SCATTER_BUILDUP)
			{ 
				// Clear drops earlier entries without calling Stop on them. Only
				// stopSquareAnimation stops tracked fireballs.
				fireBalls.Clear();
				 
				GameObject one = GameObject.Instantiate(fireBallPrefab) as GameObject;
                if (m_ShouldDrawIn3dLayer)
                {
                    one.SetLayerRecursively(LAYER_3D);
                }
				FireBallMovement moveScriptOne = one.GetComponent<FireBallMovement>();			
				moveScriptOne.setResourceRequestTag(resourceRequestTag);
				moveScriptOne.LowerLeftCorner = bottomLeft;
				moveScriptOne.UpperLeftCorner = topLeft;
				moveScriptOne.UpperRightCorner = topRight;
				moveScriptOne.LowerRightCorner = bottomRight;
				moveScriptOne.Speed = speed;
				moveScriptOne.Repetitions = repetitions;
				moveScriptOne.PlaySound = playSound;
				moveScriptOne.startMoving();
				fireBalls.Add (moveScriptOne);
				
				// Each later fireball gets the corner roles shifted one step. The four therefore
				// start at bottomLeft, topLeft, topRight and bottomRight while running the same
				// circuit.
				GameObject two = GameObject.Instantiate(fireBallPrefab) as GameObject;
                if (m_ShouldDrawIn3dLayer)
                {
                    two.SetLayerRecursively(LAYER_3D);
                }
				FireBallMovement moveScriptTwo = two.GetComponent<FireBallMovement>();			
				moveScriptTwo.setResourceRequestTag(resourceRequestTag);
				moveScriptTwo.LowerLeftCorner = topLeft;
				moveScriptTwo.UpperLeftCorner = topRight;
				moveScriptTwo.UpperRightCorner = bottomRight;
				moveScriptTwo.LowerRightCorner = bottomLeft;
				moveScriptTwo.Speed = speed;
				moveScriptTwo.Repetitions = repetitions;
				moveScriptTwo.PlaySound = playSound;
				moveScriptTwo.startMoving();
				fireBalls.Add (moveScriptTwo);
				
				
				GameObject three = GameObject.Instantiate(fireBallPrefab) as GameObject;
                if (m_ShouldDrawIn3dLayer)
                {
                    three.SetLayerRecursively(LAYER_3D);
                }
				FireBallMovement moveScriptThree = three.GetComponent<FireBallMovement>();			
				moveScriptThree.setResourceRequestTag(resourceRequestTag);
				moveScriptThree.LowerLeftCorner = topRight;
				moveScriptThree.UpperLeftCorner = bottomRight;
				moveScriptThree.UpperRightCorner = bottomLeft;
				moveScriptThree.LowerRightCorner = topLeft;
				moveScriptThree.Speed = speed;
				moveScriptThree.Repetitions = repetitions;
				moveScriptThree.PlaySound = playSound;
				moveScriptThree.startMoving();
				fireBalls.Add (moveScriptThree);
				
				GameObject four = GameObject.Instantiate(fireBallPrefab) as GameObject;
                if (m_ShouldDrawIn3dLayer)
                {
                    four.SetLayerRecursively(LAYER_3D);
                }
				FireBallMovement moveScriptFour = four.GetComponent<FireBallMovement>();			
				moveScriptFour.setResourceRequestTag(resourceRequestTag);
				moveScriptFour.LowerLeftCorner = bottomRight;
				moveScriptFour.UpperLeftCorner = bottomLeft;
				moveScriptFour.UpperRightCorner = topLeft;
				moveScriptFour.LowerRightCorner = topRight;
				moveScriptFour.Speed = speed;
				moveScriptFour.Repetitions = repetitions;
				moveScriptFour.PlaySound = playSound;
				moveScriptFour.startMoving(); 
				fireBalls.Add (moveScriptFour);
			}
		}
		/// <summary>
		/// Divides the duration evenly across segments. For example, 2.0 seconds over 5 points
		/// gives 0.5 per segment. With one point the float division yields infinity. The prefab is
		/// loaded with the tag passed in, not the constructor's.
		/// </summary>
		public IAnimatedLineDrawer startLineAnimation(Vector3[] points, Color color,float animationDuration, string resourceRequestTag)
		{
			float movementSpeed = animationDuration / (points.Length - 1);

			GameObject lineAnimationPrefab = ResourceManager.sharedManager.LoadPrefab ("Effect_LineDraw_trail", resourceRequestTag);
			GameObject lineAnimationObject = GameObject.Instantiate(lineAnimationPrefab) as GameObject;
			var animatedLine = (IAnimatedLineDrawer)lineAnimationObject.GetComponent(typeof(IAnimatedLineDrawer));
			// Subscribes before startMoving so a completion raised during the start is not missed.
			animatedLine.onAnimationComplete += onLineAnimationComplete;
			animatedLine.SetMovementPoints(points);
			animatedLine.SetMovementSpeedPerSegment(movementSpeed);
			animatedLine.SetColor (color);
			animatedLine.startMoving();
			return animatedLine;
		}
		public void stopSquareAnimation()
		{
			foreach(FireBallMovement fireBall in fireBalls)
			{
				// Unity's overloaded equality treats destroyed fireballs as null, so they are
				// skipped.
				if(fireBall != null)
				{
					fireBall.Stop();
				}
			}
			fireBalls.Clear();
		}

		private void onLineAnimationComplete()
		{
			// Relays each trail's completion only when someone is subscribed.
			if(onLineAnimationEndEvent != null)
			{
				onLineAnimationEndEvent();
			}
		}
        public void finishLineAnimationNow(IAnimatedLineDrawer fireLine)
        {
            fireLine.FinishMovementNow();
        }
    }
}

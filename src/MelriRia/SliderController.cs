/*
 * Drives a horizontal slider whose button is dragged between two boundary objects and snaps to
 * tick points. Dragging moves the button, clips a green bar to the button's position and reports a
 * tick through onSetSlider as soon as the button comes within 20 units of it. Releasing snaps the
 * button to the nearer neighbouring tick. Both paths share lastChosenIndex, so each tick is
 * reported once, and arrow particles replay every 6 seconds while the slider is idle and enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace MelriRia
{
	public class SliderController : MonoBehaviour
	{
		#region target 3.2
		public tk2dClippedSprite greenProgress;
		public GameObject sliderButton;
		public ParticleSystem arrowsLeft;
		public ParticleSystem arrowsRight;
		public GameObject leftBoundryForButton;
		public GameObject rightBoundryForButton;
		public List<GameObject> tickPointsForSlider;
		public System.Action<int> onSetSlider;
		public bool enabled = true;
		/// <summary>
		/// Distance between the boundaries in world units; it turns a button x into a 0 to 1 clip
		/// fraction.
		/// </summary>
		float fromBoundryToBoundry;

		float lastButtonPositionX;
		int lastChosenIndex;
		public int LastChosenIndex
		{
			get
			{
				return this.lastChosenIndex;
			}
		}

		bool dragging = false;

		void Start()
		{
			this.fromBoundryToBoundry = this.rightBoundryForButton.transform.position.x - this.leftBoundryForButton.transform.position.x;
			// The startup snap begins from the current x and reports a tick only if it differs
			// from lastChosenIndex, which starts at 0.
			this.lastButtonPositionX = this.transform.position.x;
			this.setSliderToClosestTickPoint();
			StartCoroutine(this.playSliderArrowsWhenNotClicking());
		}

		IEnumerator playSliderArrowsWhenNotClicking()
		{
			while(true)
			{
				if(!this.dragging && this.enabled)
				{
					this.arrowsLeft.Play();
					this.arrowsRight.Play();
				}
				yield return new WaitForSeconds(6);
			}
		}

		public void Disable()
		{
			this.enabled = false;
			this.StopCoroutine(playSliderArrowsWhenNotClicking());
		}

		void OnMouseDrag()
		{
			this.dragging = true;
			if (this.enabled)
			{
				// Converts the mouse position to world space at the button's own depth so that x
				// matches the button's plane. Positions at or beyond either boundary are ignored.
				var screenSpacePos = Camera.main.WorldToScreenPoint(this.gameObject.transform.position);
				Vector3 pos = Input.mousePosition;
				pos.z = screenSpacePos.z;
				var targetPos = Camera.main.ScreenToWorldPoint(pos);
				if (this.leftBoundryForButton.transform.position.x < targetPos.x)
				{
					if (this.rightBoundryForButton.transform.position.x > targetPos.x)
					{
						this.transform.position = new Vector3(targetPos.x, this.transform.position.y, this.transform.position.z);
						this.clipGreenProgressAccordingToCurrentPosition(targetPos.x);
						this.lastButtonPositionX = targetPos.x;

						// Any tick other than the current one that lies within 20 units of the
						// button becomes chosen and is reported at once, so the snap on release
						// does not report it again.
						for (int tickItemPos = 0; tickItemPos < tickPointsForSlider.Count; tickItemPos++)
						{
							if (tickItemPos != lastChosenIndex)
							{
								if (lastButtonPositionX >= tickPointsForSlider[tickItemPos].transform.position.x - 20)
								{
									if (lastButtonPositionX <= tickPointsForSlider[tickItemPos].transform.position.x + 20)
									{
										this.lastChosenIndex = tickItemPos;
										if (this.onSetSlider != null)
										{
											this.onSetSlider(tickItemPos);
										}
									}
								}

							}
						}
					}
				}
			}

		}

		void OnMouseUp()
		{
			this.dragging = false;
			if (this.enabled)
			{
				this.arrowsLeft.Stop();
				this.arrowsRight.Stop();
				this.setSliderToClosestTickPoint();
			}
		}

		void setSliderToClosestTickPoint()
		{

			// Acts only when the button lies strictly between two adjacent ticks; a position
			// exactly on a tick or beyond the outer ticks leaves the button where it is. A tie in
			// distance goes to the right tick.
			for (int tick = 0; tick < this.tickPointsForSlider.Count - 1; tick++)
			{
				if (this.lastButtonPositionX > this.tickPointsForSlider[tick].transform.position.x)
				{
					if (this.lastButtonPositionX < this.tickPointsForSlider[tick + 1].transform.position.x)
					{
						float distanceFromCurrentTick = Mathf.Abs(this.lastButtonPositionX - this.tickPointsForSlider[tick].transform.position.x);
						float distanceFromNextTick = Mathf.Abs(this.lastButtonPositionX - this.tickPointsForSlider[tick + 1].transform.position.x);

						int chosenIndex;
						if (distanceFromCurrentTick < distanceFromNextTick)
						{
							//set slider to the most left position
							this.transform.position = new Vector3(this.tickPointsForSlider[tick].transform.position.x, this.transform.position.y, this.transform.position.z);
							chosenIndex = tick;
							this.notify(chosenIndex);
						}
						else
						{
							//set slider to the most right position
							this.transform.position = new Vector3(this.tickPointsForSlider[tick + 1].transform.position.x, this.transform.position.y, this.transform.position.z);
							chosenIndex = tick + 1;
							this.notify(chosenIndex);
						}
					}
				}
			}
		}

		void notify(int chosenIndex)
		{
			if (chosenIndex != this.lastChosenIndex)
			{
				this.lastChosenIndex = chosenIndex;
				if (this.onSetSlider != null)
				{
					this.onSetSlider(this.lastChosenIndex);
				}
			}
			// The bar is clipped to the snapped position even when the index is unchanged.
			this.clipGreenProgressAccordingToCurrentPosition(this.transform.position.x);
		}



		void clipGreenProgressAccordingToCurrentPosition(float currentButtonPositionX)
		{
			// For example, boundaries at 0 and 400 with the button at 100 give a clip width of
			// 0.25.
			float currentProgress = currentButtonPositionX - this.leftBoundryForButton.transform.position.x;
			float progessUntilNow = currentProgress / this.fromBoundryToBoundry;

			this.greenProgress.ClipRect = new Rect(0, 0, (progessUntilNow), 1);

		}

		#endregion
	}

}

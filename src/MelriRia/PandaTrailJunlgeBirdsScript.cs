/*
 * Flies three birds along a curve through the first three position markers. Start plays their
 * sprite animations staggered by 0.5 and 0.3 s and, after copying the markers' local positions
 * into splinePoints, starts the flight loop. Each pass puts all birds on the first marker, sends
 * each along the shared spline for 5 s, launching at 0, 2 and 2.8 s, then waits a further 10–15 s.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia{
	public class PandaTrailJunlgeBirdsScript : MonoBehaviour 
	{
		[SerializeField]
		private GameObject birdOne;
		[SerializeField]
		private GameObject birdTwo;
		[SerializeField]
		private GameObject birdThree;

		[SerializeField]
		private GameObject[] positionObjects;
		private List <Vector3> splinePoints;

		void Start () {
			StartCoroutine(birdSequencing());
			// birdsAnimation builds its spline as soon as it starts, so it has to follow the
			// filling of splinePoints; positionObjects needs at least three entries.
			splinePoints = new List<Vector3>();
			splinePoints.Add(positionObjects[0].transform.localPosition);
			splinePoints.Add(positionObjects[1].transform.localPosition);
			splinePoints.Add(positionObjects[2].transform.localPosition);

			StartCoroutine(birdsAnimation());
		}

		private IEnumerator birdSequencing() {
			//initial first animation

			birdOne.GetComponentInChildren<tk2dSpriteAnimator>().Play();
			yield return new WaitForSeconds(0.5f);
			birdTwo.GetComponentInChildren<tk2dSpriteAnimator>().Play();
			yield return new WaitForSeconds(0.3f);
			birdThree.GetComponentInChildren<tk2dSpriteAnimator>().Play();
			yield break;
		}



		private IEnumerator birdsAnimation() {
			while(true)
			{
				//sequencing of birds


				this.birdOne.transform.localPosition = positionObjects[0].transform.localPosition;
				this.birdTwo.transform.localPosition = positionObjects[0].transform.localPosition; 
				this.birdThree.transform.localPosition = positionObjects[0].transform.localPosition;

				var spline = new GoSpline(this.splinePoints); 
				PositionPathTweenProperty tweenProperty = new PositionPathTweenProperty(spline, false, true, GoLookAtType.None, null);
				var tweenConfig = new GoTweenConfig();
				tweenConfig.addTweenProperty(tweenProperty);
				
				GoTween pathTween = new GoTween(this.birdOne.transform, 5f, tweenConfig);
				Go.addTween( pathTween );

				yield return new WaitForSeconds(2f);
				// Each bird gets its own tween property and config, while the spline itself is
				// shared.
				tweenProperty = new PositionPathTweenProperty(spline, false, true, GoLookAtType.None, null);
				tweenConfig = new GoTweenConfig();
				tweenConfig.addTweenProperty(tweenProperty);
				
				pathTween = new GoTween(this.birdTwo.transform, 5f, tweenConfig);
				Go.addTween( pathTween );

				yield return new WaitForSeconds(0.8f);
				tweenProperty = new PositionPathTweenProperty(spline, false, true, GoLookAtType.None, null);
				tweenConfig = new GoTweenConfig();
				tweenConfig.addTweenProperty(tweenProperty);
				
				pathTween = new GoTween(this.birdThree.transform, 5f, tweenConfig);
				Go.addTween( pathTween );

				// A full cycle lasts 12.8–17.8 s, so the third bird, done at 7.8 s, finishes
				// before the next reset.
				yield return new WaitForSeconds(3f + UnityEngine.Random.Range(7f, 12f));
			}
		}
	}
}

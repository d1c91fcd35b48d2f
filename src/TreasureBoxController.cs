/*
 * Moves the box sideways with the pointer while the primary mouse button is held, clamped between
 * two bound objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureBoxController : MonoBehaviour {

	public GameObject leftBound; 
	public GameObject rightBound; 

	private tk2dSprite mySprite;

	/// <summary>
	/// Static, so all instances share one sample window.
	/// </summary>
	static  List<float> xPositions = new List<float>();

	// Use this for initialization
	void Start () {

		mySprite = this.gameObject.GetComponent<tk2dSprite>();

	}

	/// <summary>
	/// The first ten samples are stored and each returns 0; after that, a sliding window of ten is
	/// kept. The latest step is returned only when all nine steps go the same way, otherwise 0; for
	/// example, the window 1 to 10 returns 1. A zero step counts as a non-rising step.
	/// </summary>
	float getXStepPrediction(float mouseReadX){ 
		if(xPositions.Count < 10){ 
			xPositions.Add(mouseReadX);
			return 0; 
		}else {
			xPositions.Add(mouseReadX);
			xPositions.RemoveAt(0);
			List<float> differenciation = new List<float>(); 
			bool serieType = (xPositions[1] - xPositions[0] > 0) ? true : false;
			for( int i = 0; i < xPositions.Count-1 ; i++) {
				bool actualType = (xPositions[i+1] - xPositions[i] > 0) ? true : false;
				if( (serieType && actualType) || (!serieType && !actualType) )
					differenciation.Add (xPositions[i+1] - xPositions[i]);
				else
					return 0;
			}
			float res = 0;
			foreach( float dif in differenciation){
				res += dif; 
			}
			return differenciation[differenciation.Count -1];
		}
	}


	// Update is called once per frame
	void Update () {

		if (Input.GetMouseButton (0)) {
						Vector3 mousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);             	
			bool isInBounds = rightBound.transform.position.x > mousePos.x && mousePos.x > leftBound.transform.position.x;
						// Outside the bounds, any x right of the left bound must lie past the
						// right one, so it snaps to the right bound, and otherwise it snaps to the
						// left.
						gameObject.transform.position = new Vector3 (isInBounds ? mousePos.x : ((mousePos.x > leftBound.transform.position.x) ? rightBound.transform.position.x : leftBound.transform.position.x), transform.position.y, transform.position.z); 
				}

	}
}

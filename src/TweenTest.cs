/*
 * Runs tween timing experiments. Each test builds a GoTweenFlow of two relative localPosition
 * tweens, inserted at start times that grow by the same step used as the y move. Start runs only
 * ImpossibleValidTest, and each tween logs when it completes.
 */
using UnityEngine;

public class TweenTest : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		ImpossibleValidTest();
	}

	void StangelyBroken()
	{
		GoTweenFlow tweenFlow = new GoTweenFlow();
		float insertPoint = 0f;
		for (int i = 0; i < 2; i++)
		{
			// insertPoint is both the flow start time and the y move: 0.13 then 0.26. With 0.2 s
			// tweens, the first runs from 0.13 to 0.33 and the second starts at 0.26, so they
			// overlap.
			insertPoint += .13f;
			GoTween tween = null;
			tween = transform.localPositionTo(.2f, new Vector3(0f, insertPoint, 0f), true);
			tween.setOnCompleteHandler(delegate(AbstractGoTween tween2) {
				Debug.Log("StangelyBroken Success");
			});
			tweenFlow.insert(insertPoint, tween);
		}
		tweenFlow.play();
	}

	void BrokenTest1()
	{
		GoTweenFlow tweenFlow = new GoTweenFlow();
		float insertPoint = 0f;
		for (int i = 0; i < 2; i++)
		{
			// The start times are 0.00013 and 0.00026 s. At speed 1000, tweenSymbolDownBy gives
			// durations of 1.3e-7 and 2.6e-7 s.
			insertPoint += .00013f;
			GoTween tween = null;
			tween = tweenSymbolDownBy(gameObject, insertPoint, delegate(){
				Debug.Log("Broken Test Success");
			});
			tweenFlow.insert(insertPoint, tween);
		}
		tweenFlow.play();
	}

	void ImpossibleValidTest ()
	{
		GoTweenFlow tweenFlow = new GoTweenFlow();
		float insertPoint = 0f;
		for (int i = 0; i < 2; i++)
		{
			insertPoint += .00013f;
			GoTween tween = null;
			float speed = 1f;
			// At speed 1, each duration equals its distance: 0.00013 s, then 0.00026 s, so each
			// tween starts and lasts only fractions of a millisecond.
			float MovementTime = Mathf.Abs(insertPoint) / speed;
			Debug.Log("ImpossibleValidTest MovementTime:" + MovementTime.ToString());
			tween = transform.localPositionTo(MovementTime, new Vector3(0f, insertPoint, 0f), true);
			tween.setOnCompleteHandler(delegate(AbstractGoTween tween2) {
				Debug.Log("Impossible Valid Success");
			});
			tweenFlow.insert(insertPoint, tween);
		}
		tweenFlow.play();
	}

	private GoTween tweenSymbolDownBy(GameObject symbol, float yMovement, System.Action onCompletion)
	{
		float speed = 1000f;
		// Duration is distance divided by speed, so a y move of 0.5 takes 0.0005 s.
		float movementTime = Mathf.Abs(yMovement) / speed;
		GoTween tween = symbol.transform.localPositionTo(movementTime, new Vector3(0f, yMovement, 0f), true);
		tween.setOnCompleteHandler(delegate(AbstractGoTween tween2) {
			onCompletion();
		});
		return tween;
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}

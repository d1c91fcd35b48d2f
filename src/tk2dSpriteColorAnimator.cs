/*
 * Loops a color tween on this object's tk2dSprite. After an optional start delay, Go tweens the
 * color toward the set color along the curve, and the tweens are killed on destroy.
 */
using UnityEngine;
using System.Collections;

public class tk2dSpriteColorAnimator : MonoBehaviour
{
	public AnimationCurve curve;
	public Color color;
	public float duration, startDelay;
	
	void Start()
	{
		StartCoroutine( runTween() );
	}
	
	IEnumerator runTween()
	{
		if( startDelay > 0 )
			yield return new WaitForSeconds( startDelay );

		Go.to( GetComponent<tk2dSprite>(), duration, new GoTweenConfig()
			.colorProp( "color", color )
			.setIterations(-1)
			.setEaseCurve( curve ) );
	}
	
	void OnDestroy()
	{
		Go.killAllTweensWithTarget( GetComponent<tk2dSprite>() );
	}
}

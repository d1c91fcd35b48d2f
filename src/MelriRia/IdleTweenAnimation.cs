/*
 * Starts an endless idle sway on this object by playing a flow of three half-second local Z
 * rotation tweens, repeated back and forth.
 */
using UnityEngine;

namespace MelriRia
{
	public class IdleTweenAnimation : MonoBehaviour 
	{

		// Use this for initialization
		void Start () 
		{
			GoTweenCollectionConfig tweenConfig = new GoTweenCollectionConfig();
			// An iteration count of -1 keeps the flow repeating, and PingPong alternates forward
			// and reverse playback on each pass.
			tweenConfig.iterations = -1;
			tweenConfig.loopType = GoLoopType.PingPong;

			GoTweenFlow tweenFlow = new GoTweenFlow(tweenConfig);

			GoTween rotationTween = transform.localRotationTo(0.5f, new Vector3(0, 0, 45), true);
			GoTween rotationTween2 = transform.localRotationTo(0.5f, new Vector3(0, 0, -45), true);
			GoTween rotationOriginalQuaternion = transform.localRotationTo(0.5f, new Vector3(0, 0, 0), true);

			// The tweens start at 0, 0.6 and 1.5 seconds and each lasts 0.5 seconds, so the steps
			// are separated by gaps of 0.1 and 0.4 seconds.
			tweenFlow.insert(0,rotationTween);
			tweenFlow.insert(0.6f, rotationOriginalQuaternion);
			tweenFlow.insert(1.5f, rotationTween2);

			tweenFlow.play();
		}
		
	}
}

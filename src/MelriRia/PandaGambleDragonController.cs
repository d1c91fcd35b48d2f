/*
 * Rocks this object about its z axis for a given time in three phases, then settles it back to
 * zero z rotation. Shake builds three ping-pong tween chains covering 10%, 80% and 10% of the
 * duration, and links them through completion handlers that each check stopShake. StopShake
 * destroys those chains, kills every tween on the transform and plays one final chain before
 * settling. Both need Start to have created the shared collection config first.
 */
using UnityEngine;

namespace MelriRia
{
public class PandaGambleDragonController : MonoBehaviour {
	
	private GoTweenCollectionConfig shakeConfig;
	/// <summary>
	/// Set by StopShake so handlers of old chains no longer start the next phase.
	/// </summary>
	private bool stopShake;
	private GoTweenChain shakeChainStart;
	private GoTweenChain shakeChainFast;
	private GoTweenChain shakeChainEnd;
	
	
	public float dragonStartSpeed = 0.3f;
	public float dragonMiddleSpeed = 0.1f;
	public float dragonEndSpeed = 0.4f;
	public float dragonStartRotation = 5;
	public float dragonMiddleRotation = 3;
	public float dragonEndRotation = 7;
	
	// Use this for initialization
	void Start () {
		shakeConfig = new GoTweenCollectionConfig();
		shakeConfig.loopType = GoLoopType.PingPong;
	}
	
	public void Shake(float duration)
	{
		stopShake = false;
		
		shakeChainStart = createShakeChain(duration * 0.1f, dragonStartSpeed, dragonStartRotation);
		
		shakeChainFast = createShakeChain(duration * 0.8f, dragonMiddleSpeed, dragonMiddleRotation);
		
		shakeChainEnd = createShakeChain(duration * 0.1f, dragonEndSpeed, dragonEndRotation);
		
		shakeChainStart.setOnCompleteHandler(delegate
		{
			if(!stopShake)
			{
				shakeChainFast.play();
			}
		});
		
		shakeChainFast.setOnCompleteHandler(delegate
		{
			if(!stopShake)
			{
				shakeChainEnd.play();
			}
		});
		
		shakeChainEnd.setOnCompleteHandler(delegate {
			if(!stopShake)
			{
				this.gameObject.transform.localRotationTo(dragonEndSpeed, new Vector3(this.gameObject.transform.localRotation.x, this.gameObject.transform.localRotation.y, 0));
			}
		});
		
		shakeChainStart.play();
	}
	
	private GoTweenChain createShakeChain(float duration, float speed, float rotation)
	{
		// One iteration is a rock out and back, two tweens of speed seconds each. With duration
		// 10, the start phase gets (int)(1/0.6) = 1 and the middle gets (int)(8/0.2) = 40. Targets
		// use the pose at the moment the chain is built.
		int iterations = (int)(duration / (speed * 2f));
		
		shakeConfig.iterations = iterations;
		
		GoTweenChain tweenChain = new GoTweenChain(shakeConfig);
		
		tweenChain.append(this.gameObject.transform.localRotationTo(speed, new Vector3(this.gameObject.transform.localRotation.x, this.gameObject.transform.localRotation.y, this.gameObject.transform.localRotation.z - rotation)));
		
		tweenChain.append(this.gameObject.transform.localRotationTo(speed, new Vector3(this.gameObject.transform.localRotation.x, this.gameObject.transform.localRotation.y, this.gameObject.transform.localRotation.z + rotation)));
		
		return tweenChain;
	}
	
	public void StopShake(float duration)
	{
		if(shakeChainStart != null)
		{
			shakeChainStart.destroy();
		}
		if(shakeChainFast != null)
		{
			shakeChainFast.destroy();
		}
		if(shakeChainEnd != null)
		{
			shakeChainEnd.destroy();
		}
		
		stopShake = true;
		
		// Also removes a settle rotation already started by a handler.
		Go.killAllTweensWithTarget(this.gameObject.transform);
		
		GoTweenChain endChain = createShakeChain(duration, dragonEndSpeed, dragonEndRotation);
		
		endChain.setOnCompleteHandler(delegate {
			this.gameObject.transform.localRotationTo(dragonEndSpeed, new Vector3(this.gameObject.transform.localRotation.x, this.gameObject.transform.localRotation.y, 0));
		});
		
		endChain.play();
	}
}
}

/*
 * Lock overlay on a machine tile: shows the unlock requirement text, and Show shakes the lock icon
 * when a locked tile is pressed.
 */
using UnityEngine;
using TMPro;

namespace MelriRia
{
	public class VegasSlotsMachineLockLayer : MonoBehaviour
	{
		public TextMeshPro textComponent;
		public ePandaLockType lockType;
		public GameObject lockObject;

		[SerializeField]
		private AudioClip m_LockedSound;

		private bool isAnimationRunning = false;

		public void Show()
		{
			// Presses are ignored while a shake runs; the completion handler clears the flag.
			if(isAnimationRunning)
			{
				return;
			}

			if(m_LockedSound != null)
			{
				SoundManager.sharedManager().playEffect(m_LockedSound);
			}

			isAnimationRunning = true;

			GoTweenCollectionConfig config = new GoTweenCollectionConfig();
			// Three ping-pong runs of a ±7 degree turn at 0.1 s per step, then a 0.1 s return to
			// zero.
			config.loopType = GoLoopType.PingPong;
			config.setIterations(3);

			GoTweenChain chain = new GoTweenChain(config);

			GoTween t1 = lockObject.transform.rotationTo(0.1f, new Vector3(0,0,7));
			GoTween t2 = lockObject.transform.rotationTo(0.1f, new Vector3(0,0,-7));

			chain.append(t1).append(t2);
			chain.setOnCompleteHandler((t) =>
			                           {
				// Guards against this layer or the lock object being destroyed before the chain
				// completes.
				if (this != null && lockObject != null)
				{
					Go.addTween(lockObject.transform.rotationTo(0.1f, Vector3.zero));
					isAnimationRunning = false;
				}
			});
			chain.play();
		}

		public void SetLockLayer(string requirement)
		{
			// Only FACEBOOK and BALANCE locks show the requirement text;
			// SetLockLayerCompleteString writes it for any lock type.
			if(lockType == ePandaLockType.FACEBOOK || lockType == ePandaLockType.BALANCE)
			{
				if(textComponent != null)
				{
					textComponent.text = requirement;
				}
			}
		}

		public void SetLockLayerCompleteString(string requirement)
		{
			if(textComponent != null)
			{
				textComponent.text = requirement;
			}
		}
	}
}

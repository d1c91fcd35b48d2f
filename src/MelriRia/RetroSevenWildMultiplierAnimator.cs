using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Has no animation of its own; it only reports completion straight away.
	/// </summary>
	public class RetroSevenWildMultiplierAnimator : MonoBehaviour, IWildMultiplierSideExperienceAnimationController
	{

		// Use this for initialization
		void Start ()
		{
	
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		public void SetMachineSettings (MachineSettings settings)
		{
			//no op
		}

		public void OnSpinEndEvent (WildMultiplierSideExperienceWin win, System.Action onComplete)
		{
			// Called at once so that the game flow waiting on this callback is never blocked.
			onComplete ();
		}

		public void OnSpinStartEvent ()
		{
			//no op
		}
	}
}

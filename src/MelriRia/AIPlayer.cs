using System;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A computer player for automatic tests: once a machine is open it presses spin, raises
	/// spinEnded each time a spin has ended, and spins again after secondsBetweenSpins.
	/// </summary>
	public class AIPlayer : MonoBehaviour
	{
		public float secondsBetweenSpins = 1f;

		public event Action spinEnded;

		private Machine machine;

		void Update()
		{
			if (machine != null)
				return;
			machine = FindObjectOfType<Machine>();
			if (machine == null)
				return;
			machine.GetComponentInChildren<MachineView>().onSpinEnd += onSpinEnd;
			spin();
		}

		private void onSpinEnd()
		{
			if (spinEnded != null)
				spinEnded();
			StartCoroutine(spinAfterDelay());
		}

		private IEnumerator spinAfterDelay()
		{
			yield return new WaitForSeconds(secondsBetweenSpins);
			spin();
		}

		private void spin()
		{
			machine.machineGUI.SpinPressed(SPIN_SPEED_SETTINGS.DEFAULT);
		}
	}
}

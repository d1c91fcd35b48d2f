/*
 * Runs the match-any side-experience animation through an animation runner taken from the same
 * GameObject in Awake, so that component must exist before RunMatchAnyAnimation is called.
 */
namespace MelriRia
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class MatchAnyAnimationController : MonoBehaviour
	{
		private ISideExperienceAnimationRunner animationRunner;
		private MachineSettings _machineSettings;

		private void Awake()
		{
			animationRunner = (ISideExperienceAnimationRunner)gameObject.GetComponent(typeof(ISideExperienceAnimationRunner));
		}

		public void SetMachineSettings(MachineSettings machineSettings)
		{
			_machineSettings = machineSettings;
		}

		/// <summary>
		/// The callback fires only after the runner's coroutine finishes, then the wild duration,
		/// then start delay plus animation duration: with 1, 0.5 and 2 seconds, that is 3.5 seconds
		/// after the runner ends.
		/// </summary>
		public void RunMatchAnyAnimation(List<MatchAnySideExperienceSymbolData> symbolsList, System.Action onCompletion)
		{
			StartCoroutine(PlayWildAnimationCoroutine(symbolsList, () =>
			{
				StartCoroutine(runAnimationDelays(onCompletion));
			}));
		}

		private IEnumerator PlayWildAnimationCoroutine(List<MatchAnySideExperienceSymbolData> symbolsList, System.Action onCompletion)
		{
			yield return StartCoroutine(animationRunner.runSideExperienceAnimation(symbolsList));
			yield return new WaitForSeconds(animationRunner.wildAnimationDuration);
			if (onCompletion != null)
			{
				onCompletion();
			}
		}

		private IEnumerator runAnimationDelays(System.Action onCompletion)
		{
			yield return new WaitForSeconds(animationRunner.animationStartDelay + animationRunner.animationDuration);

			if (onCompletion != null)
			{
				onCompletion();
			}
		}
	}
}

/*
 * Base for expanded-wild animation controllers: every member is a virtual no-op, so callers
 * holding this type can call it whether or not a subclass overrides a member.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class WildExpandedAnimationControllerBase : MonoBehaviour
	{
		virtual public void destroyExpandedWildSymbols(int reelIndex)
		{
		}

		virtual public void resetAnimations()
		{
		}

		public virtual void SetMachineSettings(MachineSettings machineSettings)
		{
		}

		public virtual void RunExpandedWildsAnimation(List<WildExpandedSideExperienceSymbolData> symbolsList, Action onCompletion)
		{
		}
	}
}

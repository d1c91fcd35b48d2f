/*
 * Satisfies the wild-multiplier animation contract without any visuals. OnSpinEndEvent completes
 * at once by invoking onComplete when it is not null, and the settings and spin-start hooks do
 * nothing.
 */
using System;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;
using System.Xml.XPath;
namespace MelriRia
{
    public class RetroInstantJackpotWildMultiplierAnimationController : MonoBehaviour, IWildMultiplierSideExperienceAnimationController
    {
        public void SetMachineSettings(MachineSettings settings)
        {
        }

        public void OnSpinEndEvent(WildMultiplierSideExperienceWin win, Action onComplete)
        {
            if (onComplete != null)
            {
                onComplete.Invoke();
            }
        }

        public void OnSpinStartEvent()
        {

        }
    }
}

/*
 * Builds the celebration screen for a big, mega or ultra win and returns its IBigWinScreen script.
 * The machine settings decide the source: either an object already in the scene, found by a fixed
 * name, or a prefab loaded through ResourceManager under the machine's tag and instantiated.
 * Either way the script is constructed with the win data, and its object is parented under the
 * given parent.
 */
using UnityEngine;

namespace MelriRia
{
    public class BigWinScreenFactory
    {
        public static IBigWinScreen Create(MachineSettings machineSettings,
																				BIG_WIN_TYPE bigWinType, 
																				float winAmount, 
                                                                                GameObject parent, long totalBet, bool isAutoSpin = false)
        {
            string machineTag = machineSettings.MACHINE_TAG;
            string winScreenResourceName = string.Empty;

			GameObject bigWinScreenObject = null;

			// Each win type picks both a scene object name and a prefab name; only one of them is
			// used later, depending on useScenesInsteadOfScreens.
			switch (bigWinType)
            {
                case BIG_WIN_TYPE.BIG_WIN:
					if (machineSettings.data.useScenesInsteadOfScreens)
					{
						bigWinScreenObject = GameObject.Find("WinBigScreen");
					}
					
					winScreenResourceName = machineSettings.WIN_SCREENS_DEFINITIONS.bigWinScreen.mainPrefab;
                    break;
                case BIG_WIN_TYPE.MEGA_WIN:
					if (machineSettings.data.useScenesInsteadOfScreens)
					{
						bigWinScreenObject = GameObject.Find("WinMegaScreen");
					}

					winScreenResourceName = machineSettings.WIN_SCREENS_DEFINITIONS.megaWinScreen.mainPrefab;
                    break;
                case BIG_WIN_TYPE.ULTRA_WIN:
					if (machineSettings.data.useScenesInsteadOfScreens)
					{
						bigWinScreenObject = GameObject.Find("WinUltraScreen");
					}

					winScreenResourceName = machineSettings.WIN_SCREENS_DEFINITIONS.ultraWinScreen.mainPrefab;
                    break;
                default:
                    break;
            }

			IBigWinScreen winScreenScript = null;

			if (machineSettings.data.useScenesInsteadOfScreens)
			{
				winScreenScript = bigWinScreenObject.GetComponent<IBigWinScreen>();
				winScreenScript.Construct(bigWinType, winAmount, machineTag, totalBet, isAutoSpin);			
				bigWinScreenObject.transform.parent = parent.transform;
			}

			// The prefab route also needs a non-empty resource name, so a win type outside the
			// three cases returns null here.
			if (!string.IsNullOrEmpty(winScreenResourceName) && !machineSettings.data.useScenesInsteadOfScreens)
			{
				GameObject resource = ResourceManager.sharedManager.LoadPrefab(winScreenResourceName, machineTag);
				bigWinScreenObject = GameObject.Instantiate(resource);
				winScreenScript = bigWinScreenObject.GetComponent<IBigWinScreen>();
				winScreenScript.Construct(bigWinType, winAmount, machineTag, totalBet, isAutoSpin);
				bigWinScreenObject.transform.parent = parent.transform;
			}

            return winScreenScript;
        }
    }
}

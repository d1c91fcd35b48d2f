/*
 * Builds the scatter-win screen for a machine in one of two ways, chosen by
 * useScenesInsteadOfScreens. It either finds an existing scene object by the configured name, or
 * loads and instantiates a prefab of that name from the machine's resources. Either way it
 * constructs the screen with the win and completion callback and parents it under parent.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class ScatterWinScreenFactory
	{

		public static IScatterWinScreen Create(MachineSettings machineSettings, IWin win, GameObject parent, Action onComplete)
		{
			string MACHINE_TAG = machineSettings.MACHINE_TAG;
			string scatterScreenName = machineSettings.data.scatterConfiguration.scatterScreenName;

			GameObject scatterScreenGameObject = null;
			if(machineSettings.data.useScenesInsteadOfScreens)
			{
				// Scene mode needs the object to exist already, since GameObject.Find returns null
				// when no active object has that name.
				scatterScreenGameObject = GameObject.Find(scatterScreenName);
			}

			IScatterWinScreen scatterWinScreenObject = null;
			if (machineSettings.data.useScenesInsteadOfScreens)
			{
				scatterWinScreenObject = scatterScreenGameObject.GetComponent<IScatterWinScreen>();
				scatterWinScreenObject.Construct(machineSettings, win, onComplete);
				scatterScreenGameObject.transform.parent = parent.transform;

			}


			// In prefab mode a null or empty name returns null, and onComplete is never handed to
			// a screen.
			if (scatterScreenName!=null && !String.IsNullOrEmpty(scatterScreenName) && !machineSettings.data.useScenesInsteadOfScreens)
			{
				GameObject prefab = ResourceManager.sharedManager.LoadPrefab(scatterScreenName, MACHINE_TAG);
				GameObject scatterScreen = GameObject.Instantiate(prefab) as GameObject;
				scatterWinScreenObject = scatterScreen.GetComponent<IScatterWinScreen>();
				scatterWinScreenObject.Construct(machineSettings, win, onComplete);
				scatterScreen.transform.parent = parent.transform;

			}

			return scatterWinScreenObject;

		}

	}
}

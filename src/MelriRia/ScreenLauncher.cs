/*
 * Opens a Screen from a prefab, either named with a resource tag and loaded on each launch, or
 * given directly. Launch instantiates the prefab, lets the setup action configure the Screen, and
 * when the Screen closes raises onScreenLauncherClose and then the onClose passed to Launch.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class ScreenLauncher
	{
		public event Action onScreenLauncherClose;

		private string prefabName;
		private string resourceRequestTag;
		private Action<Screen> setupAction;
		public bool wasLaunched
		{
			get;
			private set;
		}
		private GameObject prefabToUse;
	
		public ScreenLauncher(string prefabName, string resourceRequestTag, Action<Screen> setupAction)
		{
			wasLaunched = false;
			this.prefabName = prefabName;
			this.resourceRequestTag = resourceRequestTag;
			this.setupAction = setupAction;
		}

		public ScreenLauncher(GameObject prefab, Action<Screen> setupAction)
		{
			wasLaunched = false;
			this.setupAction = setupAction;
			prefabToUse = prefab;
		}

		public void Launch( Action onClose )
		{
			// Set before loading, so it stays true even if loading or instantiating throws.
			wasLaunched = true;
			GameObject prefab = null;
			// A prefab given to the constructor takes precedence; with the name and tag
			// constructor the prefab is loaded anew on every Launch.
			if( prefabToUse == null )
			{
				prefab = ResourceManager.sharedManager.LoadPrefab( prefabName, resourceRequestTag );
			}
			else
			{
				prefab = prefabToUse;
			}
			GameObject instantiatedScreen = GameObject.Instantiate(prefab);
			Screen screenComponent = instantiatedScreen.GetComponent<Screen>();
			// Setup runs before the close handler is attached, and receives null if the prefab has
			// no Screen component.
			setupAction(screenComponent);
			
			// The event runs before onClose, and onClose must be non-null or closing throws
			// NullReferenceException.
			screenComponent.onClose += delegate(Screen returnScreen) {
				if (onScreenLauncherClose != null)
				{
					onScreenLauncherClose();
				}
				onClose();
			};
		}
	}
}

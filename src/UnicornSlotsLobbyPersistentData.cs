/*
 * Keeps the lobby's featured machine name and the fallback used when no saved choice exists.
 */
using UnityEngine;

public class UnicornSlotsLobbyPersistentData : MonoBehaviour
{
		public float _lastScrollAreaPosition;

		public string featuredMachine = "diabloslots";
		public string defaultFeaturedMachine = "diabloslots";

		void Start ()
		{
				_lastScrollAreaPosition = 0.0f;
		}

		void Update ()
		{
	
		}
}

/*
 * Holds lobby UI state in public fields for other components to read and write: scroll position, a
 * container position per tab, the current tab and page, and the featured machine name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia{
	public class PandaSlotsLobbyPersistentData : MonoBehaviour
	{
		public float _lastScrollAreaPosition;
		
		public Dictionary<eTabType, Vector3> tabTypeToContainerPositionDict = new Dictionary<eTabType, Vector3>();
		public eTabType m_currentTabType = eTabType.POPULAR;
		public int m_currentPage = 0;
		public string featuredMachine = "dinerslots";
		public string defaultFeaturedMachine = "dinerslots";
		
		private void Awake()
		{
			// Each of these five tabs gets a Vector3.zero entry so lookups for them find a key;
			// any other eTabType value has no entry.
			tabTypeToContainerPositionDict.Add(eTabType.ALL, Vector3.zero);
			tabTypeToContainerPositionDict.Add(eTabType.FAVORITES, Vector3.zero);
			tabTypeToContainerPositionDict.Add(eTabType.POPULAR, Vector3.zero);
			tabTypeToContainerPositionDict.Add(eTabType.RACE, Vector3.zero);
			tabTypeToContainerPositionDict.Add(eTabType.RECENT, Vector3.zero);
		}
		
		// Use this for initialization
		void Start()
		{
			_lastScrollAreaPosition = 0;
		}
	}
}

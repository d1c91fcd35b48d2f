/*
 * Lazily created singleton that keeps the names of unlocked stages in an in-memory list.
 */
using System;
using System.Collections;
using UnityEngine;

public class LobbyPersistentData {
	private static LobbyPersistentData m_instance = null;
	
	public static LobbyPersistentData instance {
		get {
			if (m_instance == null) {
				m_instance = new LobbyPersistentData();
			}
			return m_instance;
		}
	}
	
	public LobbyPersistentData() {
		m_openedStages = new ArrayList();
	}
		
	public bool IsStageOpen(string stageName)
	{
		return m_openedStages.Contains(stageName);
	}
	
	public void SetStageUnlocked(string stageName)
	{	
		// No duplicate check is made, so adding a name twice stores it twice. IsStageOpen still
		// reports it as open.
		m_openedStages.Add(stageName);
	}
	
	public ArrayList m_openedStages;
}

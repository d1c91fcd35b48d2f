/*
 * Serializable holder for two prefab name strings, a main one and a sound one.
 */
using System;

namespace MelriRia
{
	[Serializable]
	public struct WinScreenPrefabNames
	{
		public string mainPrefab;

		public string soundPrefab;
	}
}

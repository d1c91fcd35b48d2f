/*
 * Serializable chapter entry pairing a chapter ID and prefab with its stage records.
 */
namespace MelriRia
{
	using UnityEngine;

	[System.Serializable]
	public class PandaTrailChapterData
	{
		public int chapterID;
		public GameObject chapterPrefab;
		public PandaStageInChapterData[] chapterStages;
	}
}

/*
 * Lookup helpers over the trail's chapters and challenges. Integer challenge IDs become string IDs
 * by prepending PandaTrailManager.CHALLENGE_PREFIX, and getIntID reverses this. Stages link to
 * challenges through associatedChallengeID, and a stage's "previous" stage is the one whose
 * challenge ID is the first entry of its challengeRequirementID. Every search is a linear scan
 * that returns the first match or null.
 */
namespace MelriRia
{
	using UnityEngine;

	[System.Serializable]
	public class PandaTrailData
	{
		public PandaTrailChapterData[] chapters;
		public PandaTrailChallengesData[] challenges;

		// METHODS
		public string getStringID (int id)
		{
			// For example, id 7 yields the prefix immediately followed by "7";
			// getChallengeDataByID(int) relies on this to match the stored string ids.
			return string.Format ("{0}{1}", PandaTrailManager.CHALLENGE_PREFIX, id);
		}

		public int getIntID (string id)
		{
			// Every occurrence of the prefix is removed; if what remains is not a whole integer
			// the result is -1. A null id throws at Replace.
			string tempID = id.Replace (PandaTrailManager.CHALLENGE_PREFIX, string.Empty);
			int tempIntId = -1;

			if (int.TryParse (tempID, out tempIntId)) {
				return tempIntId;
			}
			else {
				return -1;
			}
		}

		public PandaTrailChapterData getChapterForStage (PandaStageInChapterData stage)
		{
			foreach (var currentChapter in chapters) {
				foreach (var currentStage in currentChapter.chapterStages) {
					// Returns the first chapter whose stage array contains an equal stage; null
					// when no chapter holds it.
					if (stage.Equals (currentStage)) {
						// This is your chapter
						return currentChapter;
					}
				}
			}
			return null;
		}

		public PandaTrailChallengesData getChallengeDataByID (int id)
		{
			return getChallengeDataByID (getStringID (id));
		}

		public PandaTrailChallengesData getChallengeDataByID (string id)
		{
			foreach (var currentChallenge in challenges) {
				// Exact, case-sensitive string comparison; a -1 from a bad string ID becomes the
				// prefix followed by "-1", which matches only if such an id exists.
				if (currentChallenge.id == id) {
					return currentChallenge;
				}
			}
			return null;
		}

		public PandaTrailChallengesData getPreviousChallengeByID (string id)
		{
			return getPreviousChallengeByID (getIntID (id));
		}

		public PandaTrailChallengesData getPreviousChallengeByID (int id)
		{
			// Chains two lookups: the previous stage, then the challenge tied to that stage's
			// associatedChallengeID.
			PandaStageInChapterData? previousStage = getPreviouStageByID (id);
			if (previousStage != null) {
				return getChallengeDataByID (((PandaStageInChapterData)previousStage).associatedChallengeID);
			}
			return null;
		}

		public PandaStageInChapterData? getPreviouStageByID (string id)
		{
			return getPreviouStageByID (getIntID (id));
		}

		public PandaStageInChapterData? getPreviouStageByID (int id)
		{
			PandaStageInChapterData? tempStage = getStageByID (id);
			if (tempStage != null) {
				// Only the first requirement is followed; a stage with an empty requirement array
				// has no previous stage, and the result is null.
				if (0 < tempStage.Value.challengeRequirementID.Length) {
					return getStageByID (tempStage.Value.challengeRequirementID [0]);
				}
			}
			return null;
		}

		public PandaStageInChapterData? getStageByID (string id)
		{
			return getStageByID (getIntID (id));
		}

		/// <summary>
		/// The stage type is a value type, so the match is returned as a copy inside a nullable;
		/// changing the result does not change the stored stage.
		/// </summary>
		public PandaStageInChapterData? getStageByID (int id)
		{
			foreach (var chapter in chapters) {
				foreach (var stage in chapter.chapterStages) {
					if (stage.associatedChallengeID == id) {
						return stage;
					}
				}
			}
			return null;
		}
	}
}

/*
 * Serializable definition of one trail challenge: identity and display text, bet limit, type,
 * symbol, machine name, reward milestones and a progress data pack. The second constructor fills
 * it from a ChallengeConstructorData.
 */
namespace MelriRia
{
	using UnityEngine;

	[System.Serializable]
	public class PandaTrailChallengesData
	{
		public string id = string.Empty;
		public string title = string.Empty;
		/// <summary>
		/// The challenge screen uses this as a string.Format pattern, with {0} replaced by the
		/// current milestone span.
		/// </summary>
		public string info = string.Empty;
		public int minimumBetForChallenge;
		public bool hasMinBetOverride;
		public eChallengeType type;
		public OddsData.SYMBOLS symbolToCollect;
		/// <summary>
		/// The challenge screen appends "trail" to this name so it matches the stage names reported
		/// by download callbacks.
		/// </summary>
		public string machine = string.Empty;
		[HideInInspector]
		public string lobbyTag = string.Empty;
		public PandaChallengeRewardToTarget[] rewardPerTarget;
		public PandaChallengeDataPack dataPack;

		public PandaTrailChallengesData ()
		{
		}

		/// <summary>
		/// machine, minimumBetForChallenge and hasMinBetOverride are not copied here and keep their
		/// defaults (empty string, 0 and false).
		/// </summary>
		public PandaTrailChallengesData (ChallengeConstructorData challengeData)
		{
			id = challengeData.id;
			title = challengeData.title;
			info = challengeData.info;
			type = challengeData.ChallengeType;
			lobbyTag = challengeData.lobbyTag;

			symbolToCollect = challengeData.symbolToCollect;

			// reward per target
			rewardPerTarget = new PandaChallengeRewardToTarget[challengeData.targetMilestones.Length];
			// One reward entry per milestone, in the same order; the challenge screen reads them
			// by index as the targets for its stars.
			for (int i = 0; i < challengeData.targetMilestones.Length; i++) {
				PandaChallengeRewardToTarget targetReward = new PandaChallengeRewardToTarget ();
				ChallengeConstructorData.ChallengeTargetMilestone milestoneData = challengeData.targetMilestones [i];
				targetReward.target = milestoneData.target;
				targetReward.rewardFactor = milestoneData.reward;
				rewardPerTarget [i] = targetReward;
			}

			// A fresh pack starts with wasCollected false and only the accumulated count taken
			// from the source.
			PandaChallengeDataPack internalDataPack = new PandaChallengeDataPack ();
			internalDataPack.accumulated = challengeData.Accumulated;
			dataPack = internalDataPack;
		}
	}
}

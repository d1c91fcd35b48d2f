/*
 * Holds the setup values for one challenge: its id and text, type, reward, the symbol to collect,
 * the big-win and sack-win kinds, and an ordered array of target milestones. The overall target
 * and the current milestone are both derived from the milestone array and the public accumulated
 * count. The class reports itself to stage-data consumers as challenge data. The static strings
 * are key names for the target, symbol, accumulated, big-win and sack-win values.
 */
using System;

namespace MelriRia
{
    public class ChallengeConstructorData : IStageData
    {
		/// <summary>
		/// One step of progress: the count to reach and the reward paid for reaching it.
		/// </summary>
		public struct ChallengeTargetMilestone
		{
			public int target;
			public int reward;
		}

        private eChallengeType m_challengeType;
        private eChallengeRewardType m_challengeRewardType;
        
        public string title;
        public string info;
        public string id;
        public  int accumulated;
        public string prefabRequestTag;
        public string lobbyTag;
        public OddsData.SYMBOLS symbolToCollect;
        public string challengeMachineTag;
        public float regularStageRewardFactor;
	    public ChallengeTargetMilestone[] targetMilestones;
        public string firstTimeExperienceScreenName = String.Empty;
        
        private long m_challengeReward; //Money reward
        private long m_targetBonusScore;
        private int m_accumulated = 0;

        private BIG_WIN_TYPE m_bigWinType;
        private SackWinType m_sackWinType;

        public static string TARGET = "target";
        public static string SYMBOL_TO_COLLECT = "symbolToCollect";
        public static string ACCUMULATED = "accumulated";
        public static string BIG_WIN_TYPE = "bigWinType";
        public static string SACK_WIN_TYPE = "sackWinType";
        
        public ChallengeConstructorData(string id, eChallengeType challengeType, string title, string info)
        {
            this.id = id;
            this.title = title;
            this.info = info;
            m_challengeType = challengeType;
        }

        public int target
        {
            // The last milestone's target is taken as the overall goal; an empty milestone array
            // throws IndexOutOfRangeException here.
            get { return targetMilestones[targetMilestones.Length-1].target; }
        }

        public bool hasMinimumBet { get; set; }

        public int minimumBet { get; set; }

        public eStageDataType getStageDataType()
        {
            return eStageDataType.CHALLENGE_DATA;
        }

        public int Accumulated
        {
            // Returns the public accumulated field, not the private m_accumulated.
            get { return accumulated; }
        }

        public eChallengeRewardType ChallengeRewardType
        {
            get { return m_challengeRewardType; }
        }

        public eChallengeType ChallengeType
        {
            get { return m_challengeType; }
        }

        public long ChallengeReward
        {
            get { return m_challengeReward; }
        }

        public OddsData.SYMBOLS SymbolToCollect
        {
            get { return symbolToCollect; }
        }

        public BIG_WIN_TYPE BigWinType
        {
            get { return m_bigWinType; }
        }

        public SackWinType SackWinType
        {
	        get { return m_sackWinType; }
        }
        
        public ChallengeTargetMilestone getCurrentMilestone()
        {
	        // Returns the first milestone not yet reached. With targets 5, 10 and 20 and
	        // accumulated 7, it returns the milestone for 10. At 20 or more it falls back to the
	        // last milestone.
	        for (int i = 0; i < targetMilestones.Length; ++i)
	        {
		        if (this.accumulated < targetMilestones[i].target)
			        return targetMilestones[i];
	        }
	        
            return targetMilestones[targetMilestones.Length-1];
        }
    }
}

/*
 * Carries a challenge payout as a win: the reward amount, the counts, the completion flag and the
 * tagged symbol data. It reports itself as a side-experience win of the challenge kind.
 */
using System.Collections.Generic;

namespace MelriRia {
    public class ChallengeWin : ISideExperienceWin, IWin {
		private List<IChallengeSymbolData> m_symbolsData;
		private List<ISideExperienceResultData> m_sideExperienceResultData;
		private long m_Reward;

		/// <summary>
		/// isEndScreenWin defaults to false. The symbol list is stored as the caller's instance,
		/// not copied.
		/// </summary>
		public ChallengeWin(List<IChallengeSymbolData> symbolsData, int accumulated, long reward, int target, bool wasChallengeCompleted, bool isEndScreenWin = false) {
			this.m_symbolsData =symbolsData;
			this.isEndScreenWin = isEndScreenWin;
			this.m_Reward = reward;
			this.accumulated = accumulated;
			this.target = target;
			this.wasChallengeCompleted = wasChallengeCompleted;
		}

		public int accumulated {
			get;
			private set;
		}

		public int target {
			get;
			private set;
		}

		public bool isEndScreenWin {
			get;
			private set;
		}

		public bool wasChallengeCompleted {
			get;
			private set;
		}

		/// <summary>
		/// Returns the stored list itself, so changes by the caller show up here.
		/// </summary>
		public List<IChallengeSymbolData> GetSymbolsChallengeData() {
			return m_symbolsData;
		}

		public WIN_TYPE getWinType() {
			return WIN_TYPE.SIDE_EXPERIENCE;
		}

		public long getWinAmount() {
			return m_Reward;
		}

		/// <summary>
		/// Stays null until a caller assigns it, because the constructor never sets it.
		/// </summary>
		public List<ISideExperienceResultData> SideExperienceResultData {
			get {
				return m_sideExperienceResultData;
			}
			set {
				m_sideExperienceResultData = value;
			}
		}

		public SIDE_WIN_TYPE getSideWinType() {
			return SIDE_WIN_TYPE.CHALLENGE_WIN;
		}

    }
}

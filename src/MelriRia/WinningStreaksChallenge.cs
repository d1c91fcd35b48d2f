/*
 * Tracks a run of consecutive winning spins and adds to accumulated on each win once the run
 * reaches m_Streak; the other spin callbacks are empty, so only handleSpinAfterCalculation changes
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

namespace MelriRia
{
	public class WinningStreaksChallenge : IChallenge
	{
		private int m_Target;
		private int m_AccumulatedStreak;
		private int m_Streak;
		public int accumulated { get; set; }

		public WinningStreaksChallenge(ChallengeConstructorData data)
		{
			m_Target = data.target;
			// Fixed minimum run length: wins on spins one, two and three raise accumulated twice,
			// on the second and third.
			m_Streak = 2;
			accumulated = data.accumulated;
		}

		public void handleSpinAfterCalculation(ResultSet result, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet)
		{
			if(winAmount > 0)
			{
				++m_AccumulatedStreak;
			}
			else
			{
				// A spin with winAmount of zero or below resets the run, so the next win counts
				// from one again.
				m_AccumulatedStreak = 0;
			}

			if(m_AccumulatedStreak >= m_Streak)
			{
				accumulated++;
			}
		}

		public void handleSpinResult(ISpinResult result)
		{
		}

		public void handleSpinResultOnBonusEnd(ISpinResult result)
		{
		}

		public void handleSpinResultOnFlyingSackEnd(ISpinResult result)
		{
		}

		public void handleResultSet(ResultSet result)
		{
		}

		public void HandleSpinResultAfterCascade(ResultSet result, System.Collections.Generic.List<ResultSymbolData> cascadedSymbols)
		{
				}

		public bool IsChallengeComplete
		{
			get
			{
				return false;
			}
		}

		public float ChallengeProgress
		{
			get
			{
				return 0;
			}
		}
	}
}

/*
 * Computes a progressive jackpot from the player's per-machine bronze, silver and gold pots. The
 * highest tier whose bet and match thresholds are met wins, optionally scaled by a bet multiplier.
 * Without an active configuration it falls back to the player's single Jackpot value. JackpotType
 * reflects only the last lookup, so read it after getWinAmountByNumOfMatches.
 */
using UnityEngine;

namespace MelriRia
{
	public class ProgressiveJackpot : IJackpot
	{
		private IPlayer m_Player;
		private ProgressiveJackpotConfiguration m_progressiveJackpotConfiguration;
		private long m_bet;
		/// <summary>
		/// Keeps its default value until getJackpotByBet runs with an active configuration.
		/// </summary>
		private eJackpotType m_jackpotType;
		
		private MachineSettings m_machineSettings;
		
		public ProgressiveJackpot(ProgressiveJackpotConfiguration jackpotConfiguration, IPlayer player, long bet, MachineSettings machineSettings)
	    {
			m_bet = bet;
			m_Player = player;
			m_progressiveJackpotConfiguration = jackpotConfiguration;
			m_machineSettings = machineSettings;
	    }
	
	   public long getWinAmountByNumOfMatches(int numOfMatches)
	   {
			return getJackpotByBet(numOfMatches + 1); // the count starts from 2.
	   }
		
		public eJackpotType JackpotType
		{
			get { return m_jackpotType; }
		}
		
		private long getJackpotByBet(int numOfMatches)
		{
			if (m_progressiveJackpotConfiguration != null && m_progressiveJackpotConfiguration.hasProgressiveJackpot)
			{
				long currentJackpot = 0;
				m_jackpotType = eJackpotType.REGULAR;
				
				// run through the jackpot configuration for this game.
				foreach (ProgressiveJackpotParams jackpot in m_progressiveJackpotConfiguration.progressiveJackpots)
				{
					// validate that bet and match condition are met.
					if (m_bet >= jackpot.minimumBet && numOfMatches >= jackpot.numOfMatches)
					{
						// we know the bet and match amount was met
						switch (jackpot.jackpotType)
						{
							case eJackpotType.BRONZE:
								// Tiers only move up: a BRONZE entry is ignored once SILVER or
								// GOLD was chosen, whatever the list order. This depends on the
								// enum values rising from REGULAR to GOLD.
								if ((int)eJackpotType.BRONZE > (int)m_jackpotType)
								{
									currentJackpot = m_Player.getBronzeJackpot(m_machineSettings.MACHINE_TAG);
									m_jackpotType = eJackpotType.BRONZE;
								}				
								break;
	
							case eJackpotType.SILVER:
								if ((int)eJackpotType.SILVER > (int)m_jackpotType)
								{
									currentJackpot = m_Player.getSilverJackpot(m_machineSettings.MACHINE_TAG);
									m_jackpotType = eJackpotType.SILVER;
								}	
								break;
	
							case eJackpotType.GOLD:
								if ((int)eJackpotType.GOLD > (int)m_jackpotType)
								{
									currentJackpot = m_Player.getGoldJackpot(m_machineSettings.MACHINE_TAG);
									m_jackpotType = eJackpotType.GOLD;
								}	
								break;

							default:
								break;
						}
					}
				}

				// apply bet mulitplier (can in theory apply to all jackpot types independently).
				if (m_progressiveJackpotConfiguration.hasBetMultiplier)
				{
					// For example, a lowest minimumBet of 10 and a bet of 35 give multiplier 3, so
					// a 1,000 pot pays 3,000.
					currentJackpot *= GetJackpotMultiplierByBet(m_bet, m_progressiveJackpotConfiguration);
				}

				return currentJackpot;
			}
			else
			{
				return m_Player.Jackpot;
			}
		}
		
		public void onSpin()
		{}

		public static long GetJackpotMultiplierByBet(long bet, ProgressiveJackpotConfiguration config)
		{
			// Treats the first entry as the lowest bet, so the list must be non-empty with the
			// smallest minimumBet first.
			int configLowestBet = config.progressiveJackpots[0].minimumBet;
			long multiplier = 1;
			if (bet > configLowestBet)
			{
				// Integer division floors the result: bet 25 over lowest 10 gives 2, and any bet
				// at or below the lowest keeps 1.
				multiplier = bet / configLowestBet;
			}

			return multiplier;
		}

		public bool shouldDisplayJackpotWinScreen
		{
			get { return true; }
		}
	}
}

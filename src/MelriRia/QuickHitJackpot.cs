/*
 * Computes and maintains tiered quick-hit jackpots for one machine and bet.
 * getWinAmountByNumOfMatches picks the best qualifying tier, records its type and win-screen flag,
 * resets that tier's pot to its initial value and returns the payout, so each call changes player
 * state. onSpin grows every configured pot by a share of one percent of the total bet. Tiers with
 * a bet multiplier pay a multiple of the bet instead of a stored pot.
 */
using MelriRia;

namespace MelriRia
{
	public class QuickHitJackpot : IJackpot
	{
		private IPlayer m_Player;
		private QuickHitJackpotConfiguration m_QuickHitJackpotConfiguration;
		private long m_bet;
		private eJackpotType m_jackpotType;
		private JackpotConfiguration m_machineJackpotConfig;
		private MachineSettings m_machineSettings;
		/// <summary>
		/// Starts true. After a lookup it holds the display flag of the chosen entry.
		/// </summary>
		private bool m_ShouldDisplayJackpot = true;

		public QuickHitJackpot(QuickHitJackpotConfiguration jackpotConfiguration, IPlayer player, long bet, JackpotConfiguration machineConfig, MachineSettings machineSettings)
		{
			m_machineSettings = machineSettings;
			m_machineJackpotConfig = machineConfig;
			m_bet = bet;
			m_Player = player;
			m_QuickHitJackpotConfiguration = jackpotConfiguration;
		}

		public long getWinAmountByNumOfMatches(int numOfMatches)
		{
			return getJackpotByBet(numOfMatches + 1); // the count starts from 2.
		}
		
		public eJackpotType JackpotType
		{
			get { return m_jackpotType; }
		}

		public bool shouldDisplayJackpotWinScreen
		{
		   get { return m_ShouldDisplayJackpot; }
		}

		private long getJackpotByBet(int numOfMatches)
		{
			// The null check is on the configuration passed in, but the on/off switch and the
			// lowest bet below come from the machine configuration.
			if (m_QuickHitJackpotConfiguration != null && m_machineJackpotConfig.hasQuickHitJackpot)
			{
				long maxJackpotWin = 0;
				// If no entry qualifies, this fresh object is what the display flag and the reset
				// read.
				QuickHitJackpotParams maxJackpotParameters = new QuickHitJackpotParams();;
				m_jackpotType = eJackpotType.REGULAR;

				// Treats the first entry as the lowest bet. For example, lowest 10 and bet 45 give
				// multiplier 4 through integer division.
				int configLowestBet = m_machineJackpotConfig.quickHitJackpotConfig.quickHitJackpots[0].minimumBet;
				long multiplier = 1;
				if (m_bet > configLowestBet)
				{
					multiplier = m_bet / configLowestBet;
				}

				//initial mystery that lead to a jacpot win
				long initialJacpotWinMystery = 0;

				// run through the jackpot configuration for this game.
				foreach (QuickHitJackpotParams jackpot in m_QuickHitJackpotConfiguration.quickHitJackpots)
				{
					// validate that bet and match condition are met.
					if (m_bet >= jackpot.minimumBet && numOfMatches >= jackpot.numOfMatches && jackpot.QuickHitJackpotBetMultiplierConfig.hasBetMultiplier)
					{
						// Multiplier tiers pay bet times betMultiplier with no stored pot. For
						// example, betMultiplier 50 and bet 20 give 1,000.
						long currentJacpotWin = jackpot.QuickHitJackpotBetMultiplierConfig.betMultiplier * m_bet;
						
						// handle the case when we have multiple betMultiplier jackpot win;
						if (currentJacpotWin > maxJackpotWin)
						{
							initialJacpotWinMystery = jackpot.initialJackpot;
							maxJackpotWin = currentJacpotWin;
							m_jackpotType = jackpot.jackpotType;
							maxJackpotParameters = jackpot;
						}
						
						continue;
					}

					// validate that bet and match condition are met.
					if (m_bet >= jackpot.minimumBet && numOfMatches >= jackpot.numOfMatches && !jackpot.QuickHitJackpotBetMultiplierConfig.hasBetMultiplier)
					{
						// we know the bet and match amount were met
						switch (jackpot.jackpotType)
						{
							case eJackpotType.QUICK_HIT_JACKPOT_3:
								// A tier replaces the current choice only when its enum value is
								// higher, so the highest tier met wins regardless of pot size or
								// list order. The player's current pot for that tier becomes the
								// candidate payout.
								if ((int)eJackpotType.QUICK_HIT_JACKPOT_3 > (int)m_jackpotType)
								{
									initialJacpotWinMystery = jackpot.initialJackpot;
									maxJackpotWin = m_Player.quickHitJackpotThree;
									m_jackpotType = eJackpotType.QUICK_HIT_JACKPOT_3;
									maxJackpotParameters = jackpot;
								}				
								break;

							case eJackpotType.QUICK_HIT_JACKPOT_4:
								if ((int)eJackpotType.QUICK_HIT_JACKPOT_4 > (int)m_jackpotType)
								{
									initialJacpotWinMystery = jackpot.initialJackpot;
									maxJackpotWin = m_Player.quickHitJackpotFour;
									m_jackpotType = eJackpotType.QUICK_HIT_JACKPOT_4;
									maxJackpotParameters = jackpot;
								}	
								break;

							case eJackpotType.QUICK_HIT_JACKPOT_5:
								if ((int)eJackpotType.QUICK_HIT_JACKPOT_5 > (int)m_jackpotType)
								{
									initialJacpotWinMystery = jackpot.initialJackpot;
									maxJackpotWin = m_Player.quickHitJackpotFive;
									m_jackpotType = eJackpotType.QUICK_HIT_JACKPOT_5;
									maxJackpotParameters = jackpot;
								}
								break;

							case eJackpotType.QUICK_HIT_JACKPOT_6:
								if ((int)eJackpotType.QUICK_HIT_JACKPOT_6 > (int)m_jackpotType)
								{
									initialJacpotWinMystery = jackpot.initialJackpot;
									maxJackpotWin = m_Player.quickHitJackpotSix;
									m_jackpotType = eJackpotType.QUICK_HIT_JACKPOT_6;
									maxJackpotParameters = jackpot;
								}
								break;

							case eJackpotType.QUICK_HIT_JACKPOT_7:
								if ((int)eJackpotType.QUICK_HIT_JACKPOT_7 > (int)m_jackpotType)
								{
									initialJacpotWinMystery = jackpot.initialJackpot;
									maxJackpotWin = m_Player.quickHitJackpotSeven;
									m_jackpotType = eJackpotType.QUICK_HIT_JACKPOT_7;
									maxJackpotParameters = jackpot;
								}
								break;

							case eJackpotType.QUICK_HIT_JACKPOT_8:
								if ((int)eJackpotType.QUICK_HIT_JACKPOT_8 > (int)m_jackpotType)
								{
									initialJacpotWinMystery = jackpot.initialJackpot;
									maxJackpotWin = m_Player.quickHitJackpotEight;
									m_jackpotType = eJackpotType.QUICK_HIT_JACKPOT_8;
									maxJackpotParameters = jackpot;
								}
								break;

							case eJackpotType.QUICK_HIT_JACKPOT_9:
								if ((int)eJackpotType.QUICK_HIT_JACKPOT_9 > (int)m_jackpotType)
								{
									initialJacpotWinMystery = jackpot.initialJackpot;
									maxJackpotWin = m_Player.quickHitJackpotNine;
									m_jackpotType = eJackpotType.QUICK_HIT_JACKPOT_9;
									maxJackpotParameters = jackpot;
								}				
								break;

							default:					
								break;
						}
					}
				}

				// Reads the display flag from the winner, or from the placeholder when nothing
				// qualified.
				m_ShouldDisplayJackpot = maxJackpotParameters.QuickHitJackpotDisplayConfig.ShouldDisplayJackpotWinScreen;

				// Resets the winning pot to its initial value before the payout is returned.
				resetWinningJackpot(maxJackpotParameters);

				// Only the initial part is scaled by the bet multiplier. For example, pot 1,500
				// with initial 1,000 and multiplier 3 pays 500 + 3,000 = 3,500. With no qualifying
				// entry both values are 0, so this returns 0.
				return (maxJackpotWin - initialJacpotWinMystery) + (initialJacpotWinMystery * multiplier);
			}
			else
			{
				return m_Player.Jackpot;
			}
		}

		/// <summary>
		/// Sets the given tier's pot for this machine back to its initialJackpot. Types outside the
		/// seven quick-hit tiers change nothing.
		/// </summary>
		private void resetWinningJackpot(QuickHitJackpotParams winningJackpot)
		{
			switch (winningJackpot.jackpotType)
			{
				case eJackpotType.QUICK_HIT_JACKPOT_3:
					m_Player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_3, m_machineSettings.MACHINE_TAG, winningJackpot.initialJackpot);
					break;

				case eJackpotType.QUICK_HIT_JACKPOT_4:
					m_Player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_4, m_machineSettings.MACHINE_TAG, winningJackpot.initialJackpot);
					break;

				case eJackpotType.QUICK_HIT_JACKPOT_5:
					m_Player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_5, m_machineSettings.MACHINE_TAG, winningJackpot.initialJackpot);
					break;

				case eJackpotType.QUICK_HIT_JACKPOT_6:
					m_Player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_6, m_machineSettings.MACHINE_TAG, winningJackpot.initialJackpot);
					break;

				case eJackpotType.QUICK_HIT_JACKPOT_7:
					m_Player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_7, m_machineSettings.MACHINE_TAG, winningJackpot.initialJackpot);
					break;

				case eJackpotType.QUICK_HIT_JACKPOT_8:
					m_Player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_8, m_machineSettings.MACHINE_TAG, winningJackpot.initialJackpot);
					break;

				case eJackpotType.QUICK_HIT_JACKPOT_9:
					m_Player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_9, m_machineSettings.MACHINE_TAG, winningJackpot.initialJackpot);
					break;

				default:
					break;
			}
		}

		public void onSpin()
		{
			// Total bet is bet times lines, and one percent of it, truncated, is shared out per
			// spin. For example, bet 100 on 20 lines gives 2,000 and a tick of 20.
			long totalBet = m_bet * (int)m_machineSettings.NUMBER_OF_LINES;
			long tickPercentage = (long)(totalBet * 0.01f);


			// Iterates the machine settings' list, not the configuration passed to the
			// constructor.
			foreach (QuickHitJackpotParams jackpot in m_machineSettings.JACKPOT_CONFIGURATION.quickHitJackpotConfig.quickHitJackpots)
			{
				switch (jackpot.jackpotType)
				{
				case eJackpotType.QUICK_HIT_JACKPOT_3:
					// Tiers 3 to 5 each get 0.5/9 of the tick, tier 6 gets 1/9, tier 7 1.5/9, tier
					// 8 2/9 and tier 9 3.5/9, each floored. With a tick of 20, tier 3 gains 1 and
					// tier 9 gains 7. Any tick under 18 adds nothing to tiers 3 to 5.
					m_Player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_3, m_machineSettings.MACHINE_TAG, m_Player.quickHitJackpotThree + (long) UnityEngine.Mathf.Floor(.5f / 9 * tickPercentage));
					break;
					
				case eJackpotType.QUICK_HIT_JACKPOT_4:
					m_Player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_4, m_machineSettings.MACHINE_TAG, m_Player.quickHitJackpotFour + (long) UnityEngine.Mathf.Floor(.5f / 9 * tickPercentage));
					break;
					
				case eJackpotType.QUICK_HIT_JACKPOT_5:
					m_Player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_5, m_machineSettings.MACHINE_TAG, m_Player.quickHitJackpotFive + (long) UnityEngine.Mathf.Floor(.5f / 9 * tickPercentage));
					break;
					
				case eJackpotType.QUICK_HIT_JACKPOT_6:
					m_Player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_6, m_machineSettings.MACHINE_TAG, m_Player.quickHitJackpotSix + (long) UnityEngine.Mathf.Floor(1f / 9 * tickPercentage));
					break;
					
				case eJackpotType.QUICK_HIT_JACKPOT_7:
					m_Player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_7, m_machineSettings.MACHINE_TAG, m_Player.quickHitJackpotSeven + (long) UnityEngine.Mathf.Floor(1.5f / 9 * tickPercentage));
					break;
					
				case eJackpotType.QUICK_HIT_JACKPOT_8:
					m_Player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_8, m_machineSettings.MACHINE_TAG, m_Player.quickHitJackpotEight + (long) UnityEngine.Mathf.Floor(2f / 9 * tickPercentage));
					break;
					
				case eJackpotType.QUICK_HIT_JACKPOT_9:
					m_Player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_9, m_machineSettings.MACHINE_TAG, m_Player.quickHitJackpotNine + (long) UnityEngine.Mathf.Floor(3.5f / 9 * tickPercentage));
					break;
					
				default:
					break;
				}

			}
		}
	}
}

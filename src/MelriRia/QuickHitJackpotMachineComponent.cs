/*
 * Drives the quick-hit jackpot display for one machine. Each shown amount is derived from the
 * configured initial value, a bet multiplier and the player's stored jackpot, then pushed to a
 * QuickHitJackpotGUI. Before any method writes amounts, jackpotMachineGUIObjet must be set and
 * setJackpotGUI called. setJackpots seeds the player's values on first use, refreshJackpots
 * toggles jackpots by minimum bet, updateOnSpin grows the shown values, and
 * setJackpotsOnJackpotWin redraws only the jackpot that was won.
 */
using UnityEngine;
using MelriRia;

namespace MelriRia
{
public class QuickHitJackpotMachineComponent : IJackpotMachineComponent {

	/// <summary>
	/// Player and settings are fixed at construction; the GUI reference stays null until
	/// setJackpotGUI runs.
	/// </summary>
	private Player m_player;
	private MachineSettings m_machineSettings;
	private QuickHitJackpotGUI m_jackpotGUI;

	public QuickHitJackpotMachineComponent (Player player, MachineSettings machineSettings) {
		m_player = player;
		m_machineSettings = machineSettings;
	}

	/// <summary>
	/// GameObject that carries the QuickHitJackpotGUI, assigned from outside before setJackpotGUI
	/// is called.
	/// </summary>
	public GameObject jackpotMachineGUIObjet { get; set; }

	public void setJackpotGUI () {
		// If the object has no such component, GetComponent gives null, and later amount writes
		// then fail.
		m_jackpotGUI = jackpotMachineGUIObjet.GetComponent<QuickHitJackpotGUI>();
	}

	/// <summary>
	/// Does nothing for machines without a quick-hit jackpot. On first use, the player's jackpots
	/// are initialized and then set per type; on later calls only the display is recomputed from
	/// stored values.
	/// </summary>
	public void setJackpots (long bet) {
		if(m_machineSettings.data.jackpotConfiguration.hasQuickHitJackpot) {
			// This check gates the one-time seeding, so repeat calls only redraw the amounts.
			if(!m_player.hasQuickJackpotBeenSet(m_machineSettings)) {
				m_player.setInitialQuickHitJackpots(m_machineSettings);
				setQuickHitJackpots(bet);
			}
			else {
				setQuickHitJackpotsGUI(bet);
			}
		}
	}

	public void setQuickHitJackpots (long bet) {
		// This method and the others take the multiplier from the first configured jackpot's
		// minimumBet, so the list must not be empty and its first entry sets the scale for every
		// jackpot type.
		int minimumQHJBet = m_machineSettings.JACKPOT_CONFIGURATION.quickHitJackpotConfig.quickHitJackpots[0].minimumBet;
		long betMultiplier = 1;

		// Bets at or below the minimum keep a multiplier of 1; above it, the division truncates.
		// Example: minimum 100 and bet 250 give 2.
		if(bet > minimumQHJBet) {
			betMultiplier = bet / minimumQHJBet;
		}

		foreach (QuickHitJackpotParams qhjParams in m_machineSettings.data.jackpotConfiguration.quickHitJackpotConfig.quickHitJackpots) {
			long jackpotAmount = 0;
			long initialJackpotAmount = 0;

			// Each case first records the configured initial value on the player for this machine
			// tag, then reads the player's field for that jackpot type; types outside the seven
			// listed cases are skipped.
			switch (qhjParams.jackpotType) {
				case eJackpotType.QUICK_HIT_JACKPOT_3:
					m_player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_3, m_machineSettings.MACHINE_TAG, qhjParams.initialJackpot);
					initialJackpotAmount = qhjParams.initialJackpot;
					// The shown amount equals the player's value plus the initial value times one
					// less than the multiplier. Example: initial 1000, multiplier 2 and player
					// value 1300 give 2000 + 1300 - 1000 = 2300.
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotThree - initialJackpotAmount;
					// Amounts go to the GUI keyed by type; the computed total is not stored on the
					// player.
					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_4:
					m_player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_4, m_machineSettings.MACHINE_TAG, qhjParams.initialJackpot);
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotFour - initialJackpotAmount;
					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_5:
					m_player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_5, m_machineSettings.MACHINE_TAG, qhjParams.initialJackpot);
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotFive - initialJackpotAmount;
					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_6:
					m_player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_6, m_machineSettings.MACHINE_TAG, qhjParams.initialJackpot);
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotSix - initialJackpotAmount;
					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_7:
					m_player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_7, m_machineSettings.MACHINE_TAG, qhjParams.initialJackpot);
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotSeven - initialJackpotAmount;
					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_8:
					m_player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_8, m_machineSettings.MACHINE_TAG, qhjParams.initialJackpot);
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotEight - initialJackpotAmount;
					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_9:
					m_player.setQuickHitJackpot(eJackpotType.QUICK_HIT_JACKPOT_9, m_machineSettings.MACHINE_TAG, qhjParams.initialJackpot);
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotNine - initialJackpotAmount;
					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Uses the same formula as setQuickHitJackpotsGUI, but only for configured entries whose type
	/// matches the won jackpot; the other jackpots keep their displayed values.
	/// </summary>
	public void setJackpotsOnJackpotWin (JackpotWin jackpot, long bet) {
		int minimumQHJBet = m_machineSettings.JACKPOT_CONFIGURATION.quickHitJackpotConfig.quickHitJackpots[0].minimumBet;
		long betMultiplier = 1;

		if(bet > minimumQHJBet) {
			betMultiplier = bet / minimumQHJBet;
		}

		foreach (QuickHitJackpotParams qhjParams in m_machineSettings.data.jackpotConfiguration.quickHitJackpotConfig.quickHitJackpots) {
			// A won type that is not in the configuration changes nothing; if several entries
			// share a type, each one is redrawn.
			if(jackpot.JackpotType == qhjParams.jackpotType) {
				long jackpotAmount = 0;
				long initialJackpotAmount = 0;

				switch(qhjParams.jackpotType) {
					case eJackpotType.QUICK_HIT_JACKPOT_3:
						initialJackpotAmount = qhjParams.initialJackpot;
						jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotThree - initialJackpotAmount;
						m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
						break;
					case eJackpotType.QUICK_HIT_JACKPOT_4:
						initialJackpotAmount = qhjParams.initialJackpot;
						jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotFour - initialJackpotAmount;
						m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
						break;
					case eJackpotType.QUICK_HIT_JACKPOT_5:
						initialJackpotAmount = qhjParams.initialJackpot;
						jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotFive - initialJackpotAmount;
						m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
						break;
					case eJackpotType.QUICK_HIT_JACKPOT_6:
						initialJackpotAmount = qhjParams.initialJackpot;
						jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotSix - initialJackpotAmount;
						m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
						break;
					case eJackpotType.QUICK_HIT_JACKPOT_7:
						initialJackpotAmount = qhjParams.initialJackpot;
						jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotSeven - initialJackpotAmount;
						m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
						break;
					case eJackpotType.QUICK_HIT_JACKPOT_8:
						initialJackpotAmount = qhjParams.initialJackpot;
						jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotEight - initialJackpotAmount;
						m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
						break;
					case eJackpotType.QUICK_HIT_JACKPOT_9:
						initialJackpotAmount = qhjParams.initialJackpot;
						jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotNine - initialJackpotAmount;
						m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Enables each jackpot on the GUI when the bet meets that jackpot's own minimumBet, then
	/// redraws all amounts for the bet.
	/// </summary>
	public void refreshJackpots (long bet) {
		foreach (QuickHitJackpotParams qhjParams in m_machineSettings.data.jackpotConfiguration.quickHitJackpotConfig.quickHitJackpots) {
			m_jackpotGUI.setQuickHitJackpotStatus(qhjParams.jackpotType, (bet >= qhjParams.minimumBet));
		}

		setQuickHitJackpotsGUI(bet);
	}

	public bool updateOnTick (float jackpotTickCounter) {
		// nothing to do on QHJ tick
		return false;
	}

	/// <summary>
	/// Advances the displayed amounts after a spin. The target uses the usual formula, but a
	/// display already at or above the target grows by a per-type share of a bonus instead.
	/// </summary>
	public void updateOnSpin (long bet) {
		int minimumQHJBet = m_machineSettings.JACKPOT_CONFIGURATION.quickHitJackpotConfig.quickHitJackpots[0].minimumBet;
		long betMultiplier = 1;

		if(bet > minimumQHJBet) {
			betMultiplier = bet / minimumQHJBet;
		}

		// Example: a bet of 50 on 20 lines gives a spinWin of 1000 and a jackpotBonus of 10.
		long spinWin = bet * (int) m_machineSettings.NUMBER_OF_LINES;
		// The float product is cast, which truncates toward zero, so a spinWin under 100 gives a
		// bonus of 0, and every step is then 0 as well.
		long jackpotBonus = (long) (spinWin * 0.01f);
		long jackpotAmountStep;

		foreach (QuickHitJackpotParams qhjParams in m_machineSettings.JACKPOT_CONFIGURATION.quickHitJackpotConfig.quickHitJackpots) {
			long jackpotAmount = 0;
			long initialJackpotAmount = 0;

			switch(qhjParams.jackpotType) {
				case eJackpotType.QUICK_HIT_JACKPOT_3:
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotThree - initialJackpotAmount;

					// A display that lags behind the target jumps to the target; one at or above
					// it only creeps upward by the step.
					if(m_jackpotGUI.getJackpotItemCurrentValue(qhjParams.jackpotType) >= jackpotAmount) {
						// Step shares grow with the jackpot type: 5/90 of the bonus for types 3 to
						// 5, then 10/90, 15/90, 20/90 and 35/90 for types 6 to 9. With a
						// jackpotBonus of 10, the 5/90 step floors to 0 and the 35/90 step to 3.
						jackpotAmountStep = (long) Mathf.Floor((5.0f / 90.0f) * jackpotBonus);
						jackpotAmount = m_jackpotGUI.getJackpotItemCurrentValue(qhjParams.jackpotType) + jackpotAmountStep;
					}

					// Every case writes an amount, either the target or the stepped value.
					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_4:
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotFour - initialJackpotAmount;

					if(m_jackpotGUI.getJackpotItemCurrentValue(qhjParams.jackpotType) >= jackpotAmount) {
						jackpotAmountStep = (long) Mathf.Floor((5.0f / 90.0f) * jackpotBonus);
						jackpotAmount = m_jackpotGUI.getJackpotItemCurrentValue(qhjParams.jackpotType) + jackpotAmountStep;
					}

					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_5:
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotFive - initialJackpotAmount;

					if(m_jackpotGUI.getJackpotItemCurrentValue(qhjParams.jackpotType) >= jackpotAmount) {
						jackpotAmountStep = (long) Mathf.Floor((5.0f / 90.0f) * jackpotBonus);
						jackpotAmount = m_jackpotGUI.getJackpotItemCurrentValue(qhjParams.jackpotType) + jackpotAmountStep;
					}

					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_6:
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotSix - initialJackpotAmount;

					if(m_jackpotGUI.getJackpotItemCurrentValue(qhjParams.jackpotType) >= jackpotAmount) {
						jackpotAmountStep = (long) Mathf.Floor((10.0f / 90.0f) * jackpotBonus);
						jackpotAmount = m_jackpotGUI.getJackpotItemCurrentValue(qhjParams.jackpotType) + jackpotAmountStep;
					}

					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_7:
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotSeven - initialJackpotAmount;

					if(m_jackpotGUI.getJackpotItemCurrentValue(qhjParams.jackpotType) >= jackpotAmount) {
						jackpotAmountStep = (long) Mathf.Floor((15.0f / 90.0f) * jackpotBonus);
						jackpotAmount = m_jackpotGUI.getJackpotItemCurrentValue(qhjParams.jackpotType) + jackpotAmountStep;
					}

					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_8:
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotEight - initialJackpotAmount;

					if(m_jackpotGUI.getJackpotItemCurrentValue(qhjParams.jackpotType) >= jackpotAmount) {
						jackpotAmountStep = (long) Mathf.Floor((20.0f / 90.0f) * jackpotBonus);
						jackpotAmount = m_jackpotGUI.getJackpotItemCurrentValue(qhjParams.jackpotType) + jackpotAmountStep;
					}

					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_9:
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotNine - initialJackpotAmount;

					if(m_jackpotGUI.getJackpotItemCurrentValue(qhjParams.jackpotType) >= jackpotAmount) {
						// The largest share goes to the type 9 jackpot, so its display climbs
						// fastest once it has reached its target.
						jackpotAmountStep = (long) Mathf.Floor((35.0f / 90.0f) * jackpotBonus);
						jackpotAmount = m_jackpotGUI.getJackpotItemCurrentValue(qhjParams.jackpotType) + jackpotAmountStep;
					}

					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Recomputes every configured jackpot from the player's stored values; unlike
	/// setQuickHitJackpots, it writes nothing to the player.
	/// </summary>
	public void setQuickHitJackpotsGUI (long bet) {
		int minimumQHJBet = m_machineSettings.JACKPOT_CONFIGURATION.quickHitJackpotConfig.quickHitJackpots[0].minimumBet;
		long betMultiplier = 1;

		if(bet > minimumQHJBet) {
			betMultiplier = bet / minimumQHJBet;
		}

		foreach (QuickHitJackpotParams qhjParams in m_machineSettings.JACKPOT_CONFIGURATION.quickHitJackpotConfig.quickHitJackpots) {
			long jackpotAmount = 0;
			long initialJackpotAmount = 0;

			switch (qhjParams.jackpotType) {
				case eJackpotType.QUICK_HIT_JACKPOT_3:
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotThree - initialJackpotAmount;
					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_4:
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotFour - initialJackpotAmount;
					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_5:
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotFive - initialJackpotAmount;
					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_6:
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotSix - initialJackpotAmount;
					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_7:
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotSeven - initialJackpotAmount;
					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_8:
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotEight - initialJackpotAmount;
					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				case eJackpotType.QUICK_HIT_JACKPOT_9:
					initialJackpotAmount = qhjParams.initialJackpot;
					jackpotAmount = (initialJackpotAmount * betMultiplier) + m_player.quickHitJackpotNine - initialJackpotAmount;
					m_jackpotGUI.setQuickHitJackpotAmount(qhjParams.jackpotType, jackpotAmount);
					break;
				default:
					break;
			}
		}
	}

}

}

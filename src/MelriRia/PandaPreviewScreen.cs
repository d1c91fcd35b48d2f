/*
 * Builds the bet-selection popup for a slot machine. create places the machine preview and picks
 * one of three button lists (progressive jackpot, premium coins or regular coins), then the
 * matching setup method maps each button to an index in a bet table and locks buttons the player's
 * level has not reached. Clicking a bet reports it to analytics, saves the index as the player's
 * last bet, runs the selection callback and closes the screen. The bet table is looked up again on
 * click by the button's stored index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
	[RequireComponent(typeof(Popup))]
	public class PandaPreviewScreen : AbstractPreviewScreen
	{
		private Screen screen;
		private PandaPreviewScreenButton[] m_Buttons;
		/// <summary>
		/// The extra button that repeats the player's previous bet; its index is clamped so it
		/// never points past what the player or the table allows.
		/// </summary>
		private PandaPreviewScreenButton m_LastBetButton;

		[SerializeField]
		private GameObject m_ButtonsHolder;

		[SerializeField]
		private GameObject m_MachineDescriptionHolder;

		[SerializeField]
		private PandaPreviewScreenButtonList m_DefaultButtonListPrefab;

		[SerializeField]
		private PandaPreviewScreenButtonList m_PremiumButtonListPrefab;

		private static readonly string REPORT_BET_SELECTION_DEFAULT = "BET_SELECTION";

		private Action onSelectedBet;
		private Action onClose;
		private Player m_Player;

		void Awake()
		{
			screen = GetComponent<Screen> ();
			GetComponent<Popup>().closeButton.OnClick += onCloseClicked;
		}

		void onCloseClicked()
		{
			if (onClose != null)
			{
				onClose ();
			}
		}

		/// <summary>
		/// Parents the list under the holder without keeping world position, then takes its buttons
		/// so the setup methods can fill them.
		/// </summary>
		void setupButtons(PandaPreviewScreenButtonList buttons)
		{
			buttons.transform.SetParent (m_ButtonsHolder.transform, false);
			m_Buttons = buttons.buttonList;
			m_LastBetButton = buttons.lastBetButton;
		}

		/// <summary>
		/// A machine with progressive jackpots uses the button list inside the supplied jackpot
		/// addition object. Otherwise the currency type selects the premium or default prefab.
		/// </summary>
		public override void create (GameObject context, string requestTag, Player player, Action onSelectedBet, GameObject machine_preview_prefab, GameObject progressiveJackpotAddition, MachineSettings machine_settings, Action onClose)
		{
			this.onSelectedBet = onSelectedBet;
			m_Player = player;
			this.onClose = onClose;
			GameObject go = GameObject.Instantiate (machine_preview_prefab);

			go.transform.SetParent (m_MachineDescriptionHolder.transform, false);

			bool hasProgressiveJackpots = machine_settings.JACKPOT_CONFIGURATION.hasProgressiveJackpots;

			if (hasProgressiveJackpots) 
			{
				GameObject j_go = GameObject.Instantiate (progressiveJackpotAddition);
				PandaPreviewScreenButtonList buttons = j_go.GetComponent<PandaPreviewScreenButtonList>();

				setupButtons (buttons);
				setupProgressiveJackpotBetList (machine_settings, j_go);

			} else 
			{
				if (machine_settings.CURRENCY_TYPE == CurrencyType.PREMIUM_COINS) 
				{
					PandaPreviewScreenButtonList buttons = PandaPreviewScreenButtonList.Instantiate (m_PremiumButtonListPrefab);
					setupButtons (buttons);
					setupPremiumCoinBetList ();
				} else {
					PandaPreviewScreenButtonList buttons = PandaPreviewScreenButtonList.Instantiate (m_DefaultButtonListPrefab);
					setupButtons (buttons);
					setupDefaultCoinBetList (machine_settings);
				}
			}
		}

		/// <summary>
		/// The last bet index is first capped at the player's level maximum and then clamped to the
		/// table. Example: bets 100, 200, 500, 1000, a last index of 3 and a level maximum of 1
		/// give index 1 (200). If the machine minimum is 500, the button switches to the minimum's
		/// index and amount and shows the coin sprite.
		/// </summary>
		void setupLastBetButton(MachineSettings machine_settings)
		{
			var bets = LevelComponent.getBetsUnlockedForLevel(int.MaxValue);
			var levels = LevelComponent.getLevelsUnlockedForLevel(int.MaxValue);
			int index = m_Player.getLastBetIndex();

			int maxindexForlevel = LevelComponent.getMaxBetIndexForLevel(m_Player.getLevel());
			index = index > maxindexForlevel ? maxindexForlevel : index;
			index = Mathf.Clamp(index, 0, bets.Count - 1);

			int index_amount = bets[index];
			int level = levels[index];

			var lbet_button = m_LastBetButton;

			if (machine_settings.MINIMUM_BET > index_amount) 
			{
				int min_index = LevelComponent.getMinimumIndexbyAmount(machine_settings.MINIMUM_BET);
				lbet_button.betText = Tools.getNumericFormatString(bets[min_index]);
				lbet_button.index = min_index;
				lbet_button.coinSprite.gameObject.SetActive(true);
			} else 
			{
				lbet_button.index = index;
				lbet_button.betText = Tools.getNumericFormatString(index_amount);
			}

			lbet_button.OnClick = (PandaPreviewScreenButton _btn) =>
			{
				onClickDefaultBet(_btn, true);
			};
		}

		/// <summary>
		/// Maps the three jackpot minimum bets onto bet-table indexes and sets the first three
		/// buttons from them. Buttons whose required level is above the player's show the unlock
		/// text and a per-position locked graphic, with no click handler set here. Needs at least
		/// three buttons and three jackpot entries.
		/// </summary>
		void setupProgressiveJackpotBetList(MachineSettings machine_settings, GameObject progressiveJackpotAddition)
		{
			PreviewScreenProgJackpotComponent progressiveJackpotComponent = progressiveJackpotAddition.GetComponent<PreviewScreenProgJackpotComponent>();

			var bets = LevelComponent.getBetsUnlockedForLevel(int.MaxValue);
			var levels = LevelComponent.getLevelsUnlockedForLevel(int.MaxValue);

			setupLastBetButton(machine_settings);

			int[] indexes = new int[3];
			int[] levelIndexes = new int[3];
			ProgressiveJackpotParams[] progJParams = machine_settings.data.jackpotConfiguration.progressiveJackpotConfig.progressiveJackpots;

			// Order is reversed: jackpot 0's minimum goes to button 2 and jackpot 2's to button 0.
			// A minimum missing from the table leaves that slot at index 0.
			for (int i = 0; i < bets.Count; i++) 
			{
				if (bets[i] == progJParams[0].minimumBet) 
				{
					levelIndexes[2] = i;
				}
				if (bets[i] == progJParams[1].minimumBet) 
				{
					levelIndexes[1] = i;
				}
				if (bets[i] == progJParams[2].minimumBet) 
				{
					levelIndexes[0] = i;
				}
				//handle if bets are equal to each max amount (the game will break in when the bet is to the maximum possible)
				if(bets[i] == progJParams[0].minimumBet && 
					progJParams[2].minimumBet == progJParams[1].minimumBet &&
					progJParams[0].minimumBet == progJParams[1].minimumBet && 
					progJParams[2].minimumBet == progJParams[0].minimumBet)
				{
					// When all three minimums are equal, the buttons take consecutive indexes from
					// the match, capped at the last index. Example: a match at 2 in a four-entry
					// table gives 2, 3, 3.
					levelIndexes[0] = i;
					levelIndexes[1] = Mathf.Min(i+1, bets.Count - 1);
					levelIndexes[2] = Mathf.Min(i+2, bets.Count - 1);
				}
			}

			for (int i = 0; i < 3; i++) 
			{
				int level = levels[levelIndexes[i]];
				PandaPreviewScreenButton b = m_Buttons [i];
				int betAmount = bets[levelIndexes[i]];
				if (level <= m_Player.getLevel()) 
				{
					b.OnClick = (PandaPreviewScreenButton _btn) =>
					{
						onClickDefaultBet(_btn, false);
					};
					b.index = levelIndexes [i];
					b.betText = Tools.getNumericFormatString (betAmount);
				} else {
					b.text = getBetLevelLockText (level);
					b.coinSprite.gameObject.SetActive (false);
					switch (i) 
					{
					case 0:
						{
							b.buttonSprite.SetSprite (progressiveJackpotComponent.getButtonGraphicsForFirstButton ());
							break;
						}
					case 1:
						{
							b.buttonSprite.SetSprite (progressiveJackpotComponent.getButtonGraphicsForSecondButton ());
							break;
						}
					case 2:
						{	
							b.buttonSprite.SetSprite (progressiveJackpotComponent.getButtonGraphicsForThirdButton ());
							break;
						}
					}
				}
			}
		}

		private string getBetLevelLockText(int required_level)
		{
			return "UNLOCKS AT LV." + required_level.ToString();
		}

		/// <summary>
		/// Premium bets use fixed table positions 1, 4, 7 and 10, so the premium list must have at
		/// most four buttons and the premium table at least eleven entries. The last premium index
		/// is only clamped to the table.
		/// </summary>
		void setupPremiumCoinBetList()
		{
			var bets = LevelComponent.getBetsUnlockedForPremiumBalance(long.MaxValue, 0);

			int index = m_Player.getLastPremiumBetIndex();
			index = Mathf.Clamp(index, 0, bets.Count - 1);

			int[] levelIndexes = new int[] { 1, 4, 7, 10 };

			for (int i = 0; i < m_Buttons.Length; i++) 
			{
				int index_amount = bets[levelIndexes [i]];
				PandaPreviewScreenButton b = m_Buttons [i];
				b.OnClick = (PandaPreviewScreenButton _btn) =>
				{
					onClickPremiumBet(_btn, false);
				};
				b.index = levelIndexes [i];
				b.betText = Tools.getNumericFormatString (index_amount);
			}

			m_LastBetButton.index = index;
			m_LastBetButton.betText = Tools.getNumericFormatString (bets [index]);

			m_LastBetButton.OnClick = (PandaPreviewScreenButton _btn) =>
			{
				onClickPremiumBet(_btn, true);
			};
		}

		/// <summary>
		/// Picks a window of four consecutive bet indexes around the player's maximum unlocked bet
		/// and fills the buttons from it. Buttons that would run past the end of the table are
		/// destroyed.
		/// </summary>
		void setupDefaultCoinBetList(MachineSettings machine_settings)
		{
			var bets = LevelComponent.getBetsUnlockedForLevel(int.MaxValue);
			var levels = LevelComponent.getLevelsUnlockedForLevel(int.MaxValue);
			int[] levelIndexes = new int[4];


			int m_maxBetIndexForLevel = LevelComponent.getMaxBetIndexForLevel(m_Player.getLevel());

			int min_index = LevelComponent.getMinimumIndexbyAmount (machine_settings.MINIMUM_BET);

			int start_max_l_index = m_maxBetIndexForLevel - min_index;

			// Counts buttons beyond the bets available from the minimum index onward. Example: 4
			// buttons, 10 bets and a minimum index of 8 give 4 - 10 + 8 = 2, so two bets fill the
			// last two buttons.
			int buttons_offset = (m_Buttons.Length - bets.Count + min_index);
			buttons_offset = buttons_offset < 0 ? 0 : buttons_offset;

			// A player at most two steps above the minimum gets the window starting at the
			// minimum, for example indexes 0 to 3 when the minimum is 0.
			if (m_maxBetIndexForLevel <= (2 + min_index)) 
			{
				levelIndexes[3] = (min_index + 3);
				levelIndexes[2] = (min_index + 2);
				levelIndexes[1] = (min_index + 1);
				levelIndexes[0] = (min_index);
			} 
			else 
			{
				// At the top of the table the window ends at the maximum. Otherwise it runs from
				// maximum - 2 to maximum + 1, so one higher, possibly locked bet shows. Example:
				// maximum 5 of 10 gives 3, 4, 5, 6.
				if (m_maxBetIndexForLevel == bets.Count - 1) 
				{
					levelIndexes [3] = m_maxBetIndexForLevel;
					levelIndexes [2] = m_maxBetIndexForLevel - 1;
					levelIndexes [1] = m_maxBetIndexForLevel - 2;
					levelIndexes [0] = m_maxBetIndexForLevel - 3;
				} else {
					levelIndexes [3] = m_maxBetIndexForLevel + 1;
					levelIndexes [2] = m_maxBetIndexForLevel;
					levelIndexes [1] = m_maxBetIndexForLevel - 1;
					levelIndexes [0] = m_maxBetIndexForLevel - 2;
				}
			}

			setupLastBetButton (machine_settings);

			// Window entries fill buttons from the offset onward; with an offset of 2 only the
			// first two window indexes are used.
			for (int i = 0; i < m_Buttons.Length - buttons_offset; i++) 
			{
				int level = levels[levelIndexes [i]];
				PandaPreviewScreenButton b = m_Buttons [i + buttons_offset];
				int betAmount = bets[levelIndexes [i]];

				// The first window entry is always selectable, whatever its level. Later ones
				// above the player's level are disabled and show the unlock level instead of an
				// amount.
				if (i == 0 || level <= m_Player.getLevel()) 
				{
					b.OnClick = (PandaPreviewScreenButton _btn) =>
					{
						onClickDefaultBet(_btn, false);
					};
					b.index = levelIndexes[i];
					b.betText = Tools.getNumericFormatString(betAmount);
				} 
				else {
					
					Tools.disableButton (b.m_UiItem, "bt_bet_pressed");
					b.text = getBetLevelLockText (level);
					b.coinSprite.gameObject.SetActive (false);
				}
			}

			// The unused leading buttons are destroyed after the others are filled; Unity carries
			// out Destroy at the end of the frame.
			for (int i = 0; i < buttons_offset; i++) 
			{
				PandaPreviewScreenButton b = m_Buttons [i];
				Destroy (b.gameObject);
			}
				
		}

		/// <summary>
		/// Does nothing when no selection callback was given. The last premium index is stored
		/// before the callback runs, so the callback already sees the new index.
		/// </summary>
		private void onClickPremiumBet(PandaPreviewScreenButton button, bool isLastBet = false)
		{
			if(onSelectedBet != null)
			{
				reportBetSelection(LevelComponent.getBetsUnlockedForPremiumBalance(long.MaxValue, 0)[button.index], isLastBet, CurrencyType.PREMIUM_COINS);
				m_Player.setLastPremiumBetIndex(button.index);
				onSelectedBet();
				screen.Close();
			}
		}

		/// <summary>
		/// Same flow as the premium handler, but against the regular coin table and the regular
		/// last-bet index.
		/// </summary>
		private void onClickDefaultBet(PandaPreviewScreenButton button, bool isLastBet)
		{
			if(onSelectedBet != null)
			{
				reportBetSelection(LevelComponent.getBetsUnlockedForLevel(int.MaxValue)[button.index], isLastBet, CurrencyType.COINS);
				m_Player.setLastBetIndex(button.index);
				onSelectedBet();
				screen.Close();
			}
		}

		/// <summary>
		/// Sends the bet amount, the last-bet flag and the currency type, all as strings.
		/// </summary>
		private void reportBetSelection(long bet, bool is_last_bet, CurrencyType c_type)
		{
			AnalyticsManager.sharedManager().reportEventWithStandardParameters
			(REPORT_BET_SELECTION_DEFAULT, new Dictionary<string, string>(){ {"bet", bet.ToString()}, 
				{"isLastBet", is_last_bet.ToString()},
				{"type", c_type.ToString()}
			});
		}
	}
}

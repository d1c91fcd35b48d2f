/*
 * Shows four tiered progressive jackpot values (mini, minor, major, grand) for a slot machine side
 * experience and animates them whenever the bet or a frenzy win changes them. Setup stores the
 * machine, player and GUI and creates the tween list. DisplayInitialState then reads the frenzy
 * result data and base amounts. displayJackpotAmount can only run after both, since it needs the
 * settings, the result data and the list. It turns a bet index into a bet, works out each tier's
 * amount and tweens the four public amount properties, whose setters write the formatted number
 * into the matching text. The scene animator is paused between spins and resumed at spin start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
	public class FrenzyProgressiveValuesSideExpDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		[SerializeField] private Animator m_SceneAnimator;
		[SerializeField] private FortuneFrenzyAnimationController m_FortuneFrenzyAnimationController;
		[SerializeField] private TMPro.TextMeshPro m_MiniJackpotText;
		[SerializeField] private TMPro.TextMeshPro m_MinorJackpotText;
		[SerializeField] private TMPro.TextMeshPro m_MajorJackpotText;
		[SerializeField] private TMPro.TextMeshPro m_GrandJackpotText;
		
		private Player m_Player = null;
		private MachineSettings m_MachineSettings = null;

		private FrenzyProgressiveValuesResultData m_LastResultData = null;
		private long MiniJackpotBaseAmount { get; set; }
		private long MinorJackpotBaseAmount { get; set; }
		private long MajorJackpotBaseAmount { get; set; }
		private long GrandJackpotBaseAmount { get; set; }
		private int m_MinimumBetForMachine = 0;
		private int m_CurrentBetIndex = 0;
		
		private long m_MiniJackpotProgressiveAmount = 0;
		/// <summary>
		/// Setting this, directly or from a tween, at once rewrites the mini text, so the text
		/// always shows the current value; the other three tiers follow the same pattern.
		/// </summary>
		public long MiniJackpotProgressiveAmount
		{
			get 
			{
				return m_MiniJackpotProgressiveAmount;
			}
			set
			{
				m_MiniJackpotProgressiveAmount = value;
				m_MiniJackpotText.text = Tools.getNumericFormatString(m_MiniJackpotProgressiveAmount);
			}
		}

		private long m_MajorJackpotProgressiveAmount = 0;
		public long MajorJackpotProgressiveAmount
		{
			get 
			{
				return m_MajorJackpotProgressiveAmount;
			}
			set
			{
				m_MajorJackpotProgressiveAmount = value;
				m_MajorJackpotText.text = Tools.getNumericFormatString(m_MajorJackpotProgressiveAmount);
			}
		}

		private long m_MinorJackpotProgressiveAmount = 0;
		public long MinorJackpotProgressiveAmount
		{
			get 
			{
				return m_MinorJackpotProgressiveAmount;
			}
			set
			{
				m_MinorJackpotProgressiveAmount = value;
				m_MinorJackpotText.text = Tools.getNumericFormatString(m_MinorJackpotProgressiveAmount);
			}
		}

		private long m_GrandJackpotProgressiveAmount = 0;
		public long GrandJackpotProgressiveAmount
		{
			get 
			{
				return m_GrandJackpotProgressiveAmount;
			}
			set
			{
				m_GrandJackpotProgressiveAmount = value;
				m_GrandJackpotText.text = Tools.getNumericFormatString(m_GrandJackpotProgressiveAmount);
			}
		}

		/// <summary>
		/// Holds the four tweens started by the latest displayJackpotAmount call; it is created in
		/// Setup, so Setup must run before any jackpot display.
		/// </summary>
		private List<GoTween> m_RunningTweens;
		private MachineGUI m_MachineGui;
		private bool m_IsStopSpinEnabled;

		/// <summary>
		/// Subscribes to the animation controller's intro event; onMachineEnter then uses
		/// m_MachineGui, which only Setup assigns.
		/// </summary>
		public void Awake()
		{
			m_FortuneFrenzyAnimationController.OnMachineIntro += onMachineEnter;
		}

		/// <summary>
		/// Runs on the controller's OnMachineIntro event: takes the buttons out of the in-spin
		/// state set in Setup and freezes the scene animator until the first spin starts.
		/// </summary>
		private void onMachineEnter() 
		{
			m_MachineGui.setButtonsToInSpinState(false, MachineType.SPIN, m_IsStopSpinEnabled);
			pauseSceneAnimations();
		}

		/// <summary>
		/// Puts the buttons into the in-spin state until the intro event releases them, stores the
		/// objects later read by the bet and display methods, and starts the spin sound that
		/// OnDestroy stops. initialBet is kept as a bet index, not an amount.
		/// </summary>
		public void Setup(MachineSettings machineSettings, Player player, int initialBet, MachineGUI machineGui, bool isStopSpinEnabled)
		{
			machineGui.setButtonsToInSpinState(true, MachineType.SPIN, m_IsStopSpinEnabled);
			
			m_IsStopSpinEnabled = isStopSpinEnabled; 
			m_MachineGui = machineGui;
			m_CurrentBetIndex = initialBet;
			m_RunningTweens = new List<GoTween>();
			m_Player = player;
			m_MachineSettings = machineSettings;
			m_MinimumBetForMachine = machineSettings.MINIMUM_BET;

			SoundManager.sharedManager().playSpinSound();
		}

		public void SetOnFreeSpinsUpdate(System.Action onFreeSpinsUpdate)
		{}
		
		public void SetOnDisplayWinGain(Action<long> onWinGain)
		{}
		
		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			// Only side-experience wins of the frenzy progressive subtype are handled; any other
			// win is ignored and onWinEnd is not called for it.
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE) 
			{
				ISideExperienceWin sideWin = (ISideExperienceWin)win;
				if (sideWin.getSideWinType() == SIDE_WIN_TYPE.FRENZY_PROGRESSIVE_WIN) 
				{
					FrenzyProgressiveValuesSideExpWin frenzyWin = sideWin as FrenzyProgressiveValuesSideExpWin;
					m_LastResultData = frenzyWin.m_ResultData;

					// Wins at the after-bonus-display position refresh the values almost at once
					// (0.1 s); wins at any other position animate over 1 s. Both use the player's
					// last bet index.
					if (m_LastResultData.WinPosition == SideExperienceWinPosition.AFTER_BONUS_DISPLAY) 
					{
						displayJackpotAmount(0.1f);
					}
					else
					{
						displayJackpotAmount(1.0f);
					}
					
					// onWinEnd is called right away, before the tweens finish, with the win's
					// amount, which FrenzyProgressiveValuesSideExpWin always reports as 0.
					Action SIDE_EXP_DISPLAY = () => 
					{
						onWinEnd(frenzyWin.getWinAmount());
					};
					
					SIDE_EXP_DISPLAY();
				}
			}
		}

		/// <summary>
		/// The scene animator runs only while the reels spin: it is resumed here and paused again
		/// in DisplaySideExperienceOnSpinEnd.
		/// </summary>
		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{
			resumeSceneAnimations();
		}
		
		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
		{
			
		}

		public void DisplaySideExperienceOnSpinEnd()
		{
			pauseSceneAnimations();
		}
		
		public void DisplayInitialState(ResultSet spinResult)
		{
			// Takes the first side-experience entry of the frenzy type; the base amounts copied
			// from it are the per-unit-bet fallbacks used when a bet has no entry in the increment
			// dictionaries.
			m_LastResultData = spinResult.GetSideExperiencesResultData().Find(x => x.type == SideExperienceDataType.FRENZY_PROGRESSIVE_VALUES_DATA) as FrenzyProgressiveValuesResultData;
			
			MiniJackpotBaseAmount = m_LastResultData.MiniJackpotBaseAmount;
			MinorJackpotBaseAmount = m_LastResultData.MinorJackpotBaseAmount;
			MajorJackpotBaseAmount = m_LastResultData.MajorJackpotBaseAmount;
			GrandJackpotBaseAmount = m_LastResultData.GrandJackpotBaseAmount;

			// Uses the bet index stored by Setup or the bet buttons, not the player's last bet
			// index, and animates over 0.5 s.
			displayJackpotAmount(0.5f, m_CurrentBetIndex);
		}

		/// <summary>
		/// Makes the same two type checks as DisplaySideExperience, so it returns true exactly for
		/// the wins that method displays.
		/// </summary>
		public bool hasSideExperienceToDisplay(IWin win)
		{
			if (win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE) 
			{
				ISideExperienceWin sideWin = (ISideExperienceWin)win;
				if (sideWin.getSideWinType() == SIDE_WIN_TYPE.FRENZY_PROGRESSIVE_WIN) 
				{
					return true;
				}
			}	
			return false;
		}

		public bool shouldPromptProgressLossOnExit() 
		{ 
			return false; 
		}

		public IStageData getStageDataByContext(MachineStageDataContext context)
		{ 
			return null; 
		}

		public void OnMachineExit() 
		{}
		
		/// <summary>
		/// Each bet button re-reads the player's last bet index, so the player must already hold
		/// the new bet when these run; bet up and max bet animate over 1 s, bet down over 0.5 s.
		/// </summary>
		public void onBetUpPressed()
		{
			m_CurrentBetIndex = m_Player.getLastBetIndex();

			displayJackpotAmount(1f, m_CurrentBetIndex);
		}
		
		public void onBetDownPressed()
		{
			m_CurrentBetIndex = m_Player.getLastBetIndex();

			displayJackpotAmount(0.5f, m_CurrentBetIndex);
		}
		
		public void onMaxBetPressed()
		{
			m_CurrentBetIndex = m_Player.getLastBetIndex();

			displayJackpotAmount(1f, m_CurrentBetIndex);
		}

		public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
		{}

		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
		public bool shouldDisableQuickSpin { get { return false; } }
		public bool shouldDisableStopSpin { get { return false; } }

		/// <summary>
		/// Maps a bet index to an amount from the bets possible at the player's level and the
		/// machine minimum; any index outside that list, negative ones included, yields 1, so every
		/// tier falls back to its bare base amount.
		/// </summary>
		public long getBet(int currentBetIndex) 
		{ 
			if (currentBetIndex >= 0 && currentBetIndex < m_MachineSettings.GetPossibleBets(m_Player.getLevel(), m_MinimumBetForMachine).Count)
			{
				long currentBet = m_MachineSettings.GetPossibleBets(m_Player.getLevel(), m_MinimumBetForMachine)[currentBetIndex]; 
				return currentBet; 
			}
			else
			{
				return 1;
			}
		}

		/// <summary>
		/// Uses the player's last bet index rather than m_CurrentBetIndex.
		/// </summary>
		public void displayJackpotAmount(float duration)
		{
			displayJackpotAmount(duration, m_Player.getLastBetIndex());
		}

		public void displayJackpotAmount(float duration, int betIndex)
		{
			long currentBet = getBet(betIndex);

			long miniJackpotAmount;
			// When the result data has an accumulated amount for this exact bet, it is rounded
			// down to a whole multiple of the bet: with a bet of 100 and an entry of 1050, 1050 /
			// 100 truncates to 10, and 10 × 100 gives 1000. Otherwise the tier is the base amount
			// times the bet, so base 50 at bet 100 gives 5000. The same rule repeats for the other
			// three tiers.
			if (m_LastResultData.MiniJackpotBetIncrecmentAmountDict.ContainsKey(currentBet)) 
			{
				miniJackpotAmount = (long)(m_LastResultData.MiniJackpotBetIncrecmentAmountDict[currentBet] / currentBet) * currentBet;
			}
			else
			{
				miniJackpotAmount = MiniJackpotBaseAmount * currentBet;
			}

			long minorJackpotAmount;
			if (m_LastResultData.MinorJackpotBetIncrecmentAmountDict.ContainsKey(currentBet)) 
			{
				minorJackpotAmount = (long)(m_LastResultData.MinorJackpotBetIncrecmentAmountDict[currentBet] / currentBet) * currentBet;
			}
			else
			{
				minorJackpotAmount = MinorJackpotBaseAmount * currentBet;
			}
			
			long majorJackpotAmount;
			if (m_LastResultData.MajorJackpotBetIncrecmentAmountDict.ContainsKey(currentBet)) 
			{
				majorJackpotAmount = (long)(m_LastResultData.MajorJackpotBetIncrecmentAmountDict[currentBet] / currentBet) * currentBet;
			}
			else
			{
				majorJackpotAmount = MajorJackpotBaseAmount * currentBet;
			}

			long grandJackpotAmount;

			if (m_LastResultData.GrandJackpotBetIncrecmentAmountDict.ContainsKey(currentBet)) 
			{
				grandJackpotAmount = (long)(m_LastResultData.GrandJackpotBetIncrecmentAmountDict[currentBet] / currentBet) * currentBet;
			}
			else
			{
				grandJackpotAmount = GrandJackpotBaseAmount * currentBet;
			}

			// Tweens from an earlier call are completed and destroyed first, so the new tweens
			// start from the earlier targets and at most four tweens are held at once.
			foreach (GoTween tween in m_RunningTweens) 
			{
				if (tween != null) 
				{
					tween.complete();
					tween.destroy();
				}
			}
			
			m_RunningTweens.Clear();

			// The strings must match the public property names above exactly, since each tween
			// drives the property of this component with that name.
			m_RunningTweens.Add(addJackpotAmount("MiniJackpotProgressiveAmount", miniJackpotAmount, duration));
			m_RunningTweens.Add(addJackpotAmount("MinorJackpotProgressiveAmount", minorJackpotAmount, duration));
			m_RunningTweens.Add(addJackpotAmount("MajorJackpotProgressiveAmount", majorJackpotAmount, duration));
			m_RunningTweens.Add(addJackpotAmount("GrandJackpotProgressiveAmount", grandJackpotAmount, duration));

			foreach (GoTween tween in m_RunningTweens) 
			{
				Go.addTween(tween);
			}
		}

		private void pauseSceneAnimations()
		{
			m_SceneAnimator.speed = 0f;
		}
		
		private void resumeSceneAnimations()
		{
			m_SceneAnimator.speed = 1f;
		}

		/// <summary>
		/// Builds, but does not start, a tween that moves the named long property of this component
		/// to amount over duration seconds; displayJackpotAmount starts it with Go.addTween. The
		/// completion callback is empty.
		/// </summary>
		private GoTween addJackpotAmount(string propName, long amount, float duration)
		{
			GoTweenConfig tweenConfig = new GoTweenConfig();
			LongTweenProperty tweenProperty = new LongTweenProperty(propName, amount);
			tweenConfig.addTweenProperty(tweenProperty);

			GoTween tween = new GoTween(this, duration, tweenConfig, (tweenRef) => 
			{});

			return tween;
		}

		private void OnDestroy()
		{
			SoundManager.sharedManager().stopSpinSound();
		}
	}
}

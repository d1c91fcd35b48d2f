/*
 * Runs the presentation of one slot spin from start to the end of its win display. Construct wires
 * the reel, line and entry-point animators and builds the list of side-experience directors from
 * the machine settings. startSpin resets per-spin state and calls beginSpin, which starts the reel
 * animation and gathers side-experience wins ahead of time. When the animator reports the spin
 * finished, a machine-type-specific coroutine shows line, bonus, jackpot, big-win, level-up and
 * scatter results, raises onSpinEnd once through EndSpin, and then cycles the winning lines until
 * the next spin stops it. Listeners can hold the sequence at each PauseSpot by calling Pause with
 * a key and release it with Continue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using MelriRia;
using static OddsData;

/// <summary>
/// Construct must run before startSpin or OnDisable, because the animators, reel system, settings
/// and side-experience win lists are only assigned there.
/// </summary>
public class SpinDirector : MonoBehaviour
{
	/// <summary>
	/// Seconds both win coroutines wait after a losing spin when the behaviour is
	/// WAIT_FOR_LINE_DISPLAY_DELAY_LOSE or AUTO_SPIN_DISPLAY.
	/// </summary>
	private const float delayLoseTime = 0.5f;

	/// <summary>
	/// Read by handleScatterPreSpinAnimation so the first free spin of a run skips
	/// runScatterSpinAnimation; it is set back to true when the run's counter reaches zero.
	/// </summary>
	private bool isFirstScatter = true;
	
	/// <summary>
	/// True while at least one pause key is held; PauseRoutine and every special-win loop poll it.
	/// </summary>
	private bool wasPaused;
	/// <summary>
	/// Keeps onSpinEnd to a single call per spin, since EndSpin can be reached both early and at
	/// the end of the win coroutine; startSpin clears it.
	/// </summary>
	protected bool spinEnded;

	/// <summary>
	/// Set on every startSpin; decides whether the win coroutine may end the spin before lines are
	/// shown and whether a losing spin waits delayLoseTime.
	/// </summary>
	private DirectorDisplayBehaviour displayBehaviour;
	
	private bool isDisplayingFlyingSack;
	/// <summary>
	/// Becomes true when the endless line cycle starts and false again in startSpin;
	/// IsDisplayingLines exposes it.
	/// </summary>
	private bool isDisplayingLines;
	/// <summary>
	/// True from the early end-spin check in displayWinCoroutine until the special wins are done;
	/// startSpin clears it.
	/// </summary>
	private bool isDisplayingWins;
	
	protected bool isAutoSpinOn;
	
	/// <summary>
	/// Handle of the current win coroutine, needed to stop it because displayWinCoroutine ends in a
	/// loop that never returns on its own.
	/// </summary>
	private IEnumerator runningWinCoroutine;

	/// <summary>
	/// Set by StopReelMovement and cleared by startSpin; while set, OnReelAnimationEnded adds no
	/// scatter build-up steps.
	/// </summary>
	private bool wasSpinStoppedManualy = false;

	/// <summary>
	/// One list per win position; Construct adds every key used here, and getSideExperienceWinList
	/// indexes without a check, so a position missing from Construct would throw
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<SideExperienceWinPosition, List<IWin>> SideExperienceWinsDictionary = new Dictionary<SideExperienceWinPosition, List<IWin>>();

	/// <summary>
	/// Filled in Construct in a fixed order, which is the order in which their wins are queued and
	/// shown for each position.
	/// </summary>
	private List<ISideExperienceDirector> sideExperienceDirectors = new List<ISideExperienceDirector>();

	/// <summary>
	/// Distinct pause keys; wasPaused stays true while this list has any entry.
	/// </summary>
	private List<string> currentPauseKeys = new List<string> ();

	/// <summary>
	/// Per-spin count of stopped symbols for each identifier, cleared in beginSpin and used to
	/// decide whether a stop still plays a sound or particle.
	/// </summary>
	private Dictionary<OddsData.SYMBOLS, int> symbolStops = new Dictionary<OddsData.SYMBOLS, int>();

	private bool wasInScatter;
	/// <summary>
	/// Free spins still expected, grown by each result's freeSpins in handleScatterPreSpinAnimation
	/// and also read before EndSpin to run free-spin symbol animations.
	/// </summary>
	private int freeSpinCounter;

	/// <summary>
	/// One-spin override flag set by overrideSpinSpeedThisSpin and cleared at the end of beginSpin.
	/// </summary>
	private bool shouldOverrideSpinSpeed = false;

	/// <summary>
	/// Number of scatter build-up steps taken this spin, passed to ExecuteScatterBuildUpAnimation;
	/// reset in beginSpin.
	/// </summary>
	private int scatterBuildUp = 0;
	private bool isInFreeSpins;
	private int currentFreeSpinsSum;
	private int currentFreeSpinsLeft;
	private long currentFreeSpinsWinAmount;

	private MachineSettings machineSettings;

	#region Member Delegates
	public delegate void DisplaySpinResultCallBack(ISpinResult spinResult);
	public delegate void StopSpinCanBePerformed ();
	public delegate void OnSpinAnimationEnd ();
	public delegate void spinEndCallback(ISpinResult spinResult, SPIN_SPEED_SETTINGS speed);
	public delegate void spinStartCallback(ISpinResult spinResult);
	public delegate void winCallBack (IWin win);
	#endregion	Delegates

	#region Member Events
	/// <summary>
	/// A plain Action, not an event, and PauseSpot invokes it without a null check whenever the
	/// director is not paused, so it must be assigned before any win coroutine runs.
	/// </summary>
	public Action onPauseSpotEnter;
	/// <summary>
	/// onSpinEnd, onSpinStart, displaySpinResultCallBack and onWinCallBack are raised without null
	/// checks, so each needs a subscriber before a spin; only onStopSpinCanBePerformedEvent and
	/// spinAnimationEnd are checked.
	/// </summary>
	public event spinEndCallback onSpinEnd;
	public event spinStartCallback onSpinStart;
	public event DisplaySpinResultCallBack displaySpinResultCallBack;
	public event StopSpinCanBePerformed onStopSpinCanBePerformedEvent;
	public event OnSpinAnimationEnd spinAnimationEnd;
	public event winCallBack onWinCallBack;
	#endregion	Events


	#region Member Properties
	/// <summary>
	/// Read lazily by the coroutines, so a result swapped in through changeSpinResult during
	/// display affects every later step.
	/// </summary>
	protected ISpinResult spinResult;
	protected ISpinAnimator spinAnimator;
	protected ILineAnimator m_lineAnimator;
	protected IEntryPointsAnimator m_EntryPointsAnimations;
	protected ReelSystem reelSystem;
	protected bool skipLineAnimation;

	/// <summary>
	/// Index into lineWinsList of the next line the cycle shows; reset to 0 in startSpin, so the
	/// classic coroutine always shows the first line.
	/// </summary>
	private int winIndex;
	/// <summary>
	/// Reset to 0 in startSpin; at 0, any entry in specialWins makes hasSpecialResultToDisplay
	/// return true.
	/// </summary>
	private int specialWinIndex;

	/// <summary>
	/// The speed asked for in beginSpin and passed to onSpinEnd, kept even when an override speed
	/// drove the reels.
	/// </summary>
	private SPIN_SPEED_SETTINGS e_spinSpeed;
	private SPIN_SPEED_SETTINGS e_overridingSpinSpeed;
	#endregion Properties


	#region MonoBehaviour Functions

	void OnDisable ()
	{
		// Removes any line still drawn when the component is disabled.
		this.m_lineAnimator.clearLine ();
	}

	#endregion MonoBehaviour Functions


	#region Member Functions
	/// <summary>
	/// Construct should run once: Dictionary.Add throws ArgumentException on a repeated key, so a
	/// second call fails when it adds the win positions.
	/// </summary>
	public void Construct (ISpinAnimator spinAnimator, ILineAnimator i_LineAnimator, ReelSystem reelSystem, MachineSettings machineSettings)
	{
		this.machineSettings = machineSettings;
		this.m_lineAnimator = i_LineAnimator;
		// Each line the line animator shows is turned into an IWin by onLineDisplayed and passed
		// to onWinCallBack.
		this.m_lineAnimator.onLineShown += onLineDisplayed;
		// Scene-wide search; the result may be null, and every use of m_EntryPointsAnimations
		// below checks for that.
		this.m_EntryPointsAnimations = findEntryPointsAnimator();
		this.reelSystem = reelSystem;
		this.spinAnimator = spinAnimator;
		
		// All eight positions get a list here so SumUp and display calls can index them directly.
		this.SideExperienceWinsDictionary.Add(SideExperienceWinPosition.AFTER_LINE_DISPLAY, new List<IWin>());
		this.SideExperienceWinsDictionary.Add(SideExperienceWinPosition.BEFORE_LINE_DISPLAY, new List<IWin>());
		this.SideExperienceWinsDictionary.Add(SideExperienceWinPosition.AFTER_BIG_WIN_DISPLAY, new List<IWin>());
		this.SideExperienceWinsDictionary.Add(SideExperienceWinPosition.AFTER_SCATTER_DISPLAY, new List<IWin>());
		this.SideExperienceWinsDictionary.Add(SideExperienceWinPosition.AFTER_BONUS_DISPLAY, new List<IWin>());
		this.SideExperienceWinsDictionary.Add(SideExperienceWinPosition.AT_SPIN_START, new List<IWin>());
		this.SideExperienceWinsDictionary.Add(SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY, new List<IWin>());
		this.SideExperienceWinsDictionary.Add(SideExperienceWinPosition.BEFORE_SPIN_END, new List<IWin>());
		
		// Only the concrete SpinAnimator raises per-reel end events, so scatter build-up happens
		// only with that animator.
		if (spinAnimator is SpinAnimator) {
			((SpinAnimator)this.spinAnimator).onReelAnimationEnded	+= OnReelAnimationEnded;
		}
		// Every stopped symbol goes through the secondary-identifier split and then the sound and
		// particle logic.
		this.spinAnimator.onSymbolStoppedOnReel += this.onSymbolStoppedOnReelWithSecondary;
		this.spinAnimator.onAnimationEnd 		+= this.onSpinAnimationEnd;
		
		// Each enabled side experience adds one director; because later loops stop at the first
		// director that disables lines, this order also decides which one does so.
		if (machineSettings.data.sideExperiencesConfiguration.hasNightOfTheWolfExperience){
			sideExperienceDirectors.Add(new NightOfTheWolfSideExperienceDirector());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasTeslaCoilExperience) {
			sideExperienceDirectors.Add (new TeslaSideExperienceDirector ());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasTornadoSideExperience){
			sideExperienceDirectors.Add(new TornadoSlotsSideExperienceDirector());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasPuzzleSideExperience) {
			sideExperienceDirectors.Add (new PuzzleSideExperienceDirector ());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience) {
			sideExperienceDirectors.Add (new WildDragonSideExperienceDirector());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasGenieSideExperience) {
			sideExperienceDirectors.Add (new GenieSideExperienceDirector ());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience) {
			sideExperienceDirectors.Add (new SymbolSideBarSideExperienceDirector ());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasCoinRain) {
			sideExperienceDirectors.Add (new CoinRainDirector ());
		}
		if (machineSettings.data.sideExperiencesConfiguration.expandedWildsConfiguration.hasExpandedWilds) {
			sideExperienceDirectors.Add (new WildExpandedSideExperienceDirector());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasEnforceReelStateExperience) {
			sideExperienceDirectors.Add (new EnforceReelStateSideExperienceDirector ());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasJumpingWildsExperience) {
			sideExperienceDirectors.Add (new JumpingWildsSideExperienceDirector ());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasWildMultiplierSideExperience) {
			sideExperienceDirectors.Add (new WildMultiplierSideExperienceDirector ());
		}
		
		if (machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsConstReelChangeSideExprerience) {
			sideExperienceDirectors.Add (new ConstReelsChangedDuringFreeSpinsSideExperienceDirector ());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasSelectConstReelSideExprerience) {
			sideExperienceDirectors.Add (new SelectConstReelByItemSideExperienceDirector ());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasMatchAnySideExperience) {
			sideExperienceDirectors.Add (new MatchAnySideExperienceDirector ());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasSecondStrikeSideExperience) {
			sideExperienceDirectors.Add (new SecondStrikeDirector ());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasAllWaysWildSideExperience) {
			sideExperienceDirectors.Add (new AllwaysWildSideExperienceDirector ());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasRespinSideExperience) {
			// The respin director receives the reel system and the flag that decides whether
			// spin-end lines are disabled during respins.
			sideExperienceDirectors.Add (new RespinSideExperienceDirector (reelSystem, machineSettings.data.sideExperiencesConfiguration.respinSideExperienceConfiguration.disableLinesDuringRespin));
		}
		
		if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSwappingSideExperience) {
			sideExperienceDirectors.Add (new SymbolSwappingSideExperienceDirector ());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasSymbolsToWildSideExperience) {
			sideExperienceDirectors.Add (new SymbolsToWildSideExperienceDirector ());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasStickySymbolsSideExperience) {
			sideExperienceDirectors.Add (new StickySymbolsSideExperienceDirector(reelSystem, machineSettings.data.sideExperiencesConfiguration.stickySymbolsDisableBigWin));
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasSymbolOddsScatterChangeSideExperience) {
			sideExperienceDirectors.Add (new SymbolOddsScatterChangeSideExperienceDirector ());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasSymbolsRewardFreeSpinsExperience) {
			sideExperienceDirectors.Add (new SymbolsRewardFreeSpinsSideExperienceDirector ());
		}

		if (machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.hasConsecutiveWinsSideExperience) {
			ConsecutiveWinsSideExperienceDirector consecutiveWinsSideExperienceDirector = new ConsecutiveWinsSideExperienceDirector ();
			sideExperienceDirectors.Add (consecutiveWinsSideExperienceDirector);	
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasWildPathSideExperience) {
			sideExperienceDirectors.Add (new WildPathSideExperienceDirector ());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsNumberGeneratorSideExperience) {
			sideExperienceDirectors.Add (new FreeSpinNumberGeneratorDirector ());
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasOnReelsWildSideExperience) {
			sideExperienceDirectors.Add (new OnReelsWildDirector (reelSystem));
		}

		if (machineSettings.data.sideExperiencesConfiguration.additionalFreeSpinsFromSymbolConfiguration.hasAdditionalFreeSpinsFromSymbol) {
			AdditionalFreeSpinsSymbolDirector additionalFreeSpinsSymbolDirector = new AdditionalFreeSpinsSymbolDirector ();
			sideExperienceDirectors.Add (additionalFreeSpinsSymbolDirector);
		}
		
		// The summary-screen director is driven by the scatter configuration rather than the
		// side-experience configuration.
		if (machineSettings.SCATTER_CONFIGURATION.hasScatterSummaryScreen) {
			FreeSpinSummaryDirector freeSpinSummaryDirector = new FreeSpinSummaryDirector ();
			sideExperienceDirectors.Add (freeSpinSummaryDirector);
		}
		if (machineSettings.data.sideExperiencesConfiguration.tallSymbolLockSideExperienceConfiguration.hasSymbolLockSideExperience) {
			sideExperienceDirectors.Add (new TallSymbolLockSideExperienceDirector ());
		}
		if (machineSettings.data.sideExperiencesConfiguration.hasDragonChiliSideExperience) {
			sideExperienceDirectors.Add (new DragonChiliDirector ());
		}
		if (machineSettings.data.sideExperiencesConfiguration.CluedoSideExperienceConfiguration.hasCluedoSideExperience) {
			sideExperienceDirectors.Add (new CluedoSideExperienceDirector ());
			}
		if (machineSettings.data.sideExperiencesConfiguration.has3dReelsExperience) {
			sideExperienceDirectors.Add (new GoldenReelsDirector ());
		}
		
		if (machineSettings.data.sideExperiencesConfiguration.hasLuckyCallExperience) {
			sideExperienceDirectors.Add (new LuckyCallDirector ());
		}
		
		if(machineSettings.data.sideExperiencesConfiguration.rewardFromSymbolSideExperienceConfiguration.hasRewardFromSymbolSideExperience){
			sideExperienceDirectors.Add(new RewardFromSymbolSideExperienceDirector());
		}
		
		if(machineSettings.data.sideExperiencesConfiguration.wildLineWinMultiplierSideExperienceConfiguration.hasWildWinLineMultiplierExperience){
			sideExperienceDirectors.Add(new WildLineWinMultiplierSideExperienceDirector());
		}
		
		if(machineSettings.data.sideExperiencesConfiguration.rewardOnTriggerSideExperienceConfiguration.hasRewardOnTriggerSideExperience){
			sideExperienceDirectors.Add(new RewardOnTriggerSideExperienceDirector());
		}
		if(machineSettings.data.sideExperiencesConfiguration.hasRespinsLeftIndication){
			sideExperienceDirectors.Add(new RespinsLeftDirector());
		}

		if (machineSettings.data.sideExperiencesConfiguration.thunderCatSideExperienceConfigurations.hasThunderCatSideExperience) {
			sideExperienceDirectors.Add(new ThundercatSideExperienceDirector());
		}
		if (machineSettings.data.sideExperiencesConfiguration.bunnyHopSideExperienceConfiguration.hasBunnyHopSideExperience) {
			sideExperienceDirectors.Add (new BunnyHopSideExperienceDirector ());
		}
		if (machineSettings.data.sideExperiencesConfiguration.HasFrenzyExperience) {
			sideExperienceDirectors.Add (new FrenzyProgressiveValuesSideExperienceDirector ());
		}
		if (machineSettings.data.sideExperiencesConfiguration.HotRoadExperienceConfigutarions.HasHotRoadExperience) {
			sideExperienceDirectors.Add (new HotRoadExperienceDirector ());
		}
		
		// A challenge director, when the stage data calls for one, is added after all configured
		// ones.
		handleStageData(machineSettings.data.instanceStageData.stageData);
	}

	/// <summary>
	/// A null stage data adds nothing; each call with challenge data adds another
	/// ChallengeDirector, because nothing checks for one already in the list.
	/// </summary>
	public void handleStageData(IStageData stageData)
	{
		if (stageData != null) {
			if (stageData.getStageDataType () == eStageDataType.CHALLENGE_DATA) {
				sideExperienceDirectors.Add(new ChallengeDirector());
			}
		}
	}


	private void onSymbolStoppedOnReelWithSecondary (Symbol symbol)
	{
		// symbolIndex is used as a position in Enum.GetValues, which lists values sorted by value,
		// so it maps to the enum member at that ordinal rather than casting the number.
		var symbolIdentifier = (OddsData.SYMBOLS)Enum.GetValues (typeof(OddsData.SYMBOLS)).GetValue (symbol.symbolIndex);
		// With secondary types, each secondary identifier is counted and checked on its own, while
		// the primary identifier is still passed on to pick the particle prefab.
		if (machineSettings.SYMBOL_STOP_DEFINITIONS.useSecondarySymbolTypes) {
			foreach(OddsData.SYMBOLS symbIndex in symbol.dimensions.secondaryIdentifiers) {
				onSymbolStoppedOnReel (symbIndex,symbol,symbolIdentifier);
			}
		} else {
			onSymbolStoppedOnReel (symbolIdentifier, symbol, symbolIdentifier);
		}
	}

	/// <summary>
	/// Counts this stop, finds the reel holding the symbol by scanning every reel (the last match
	/// wins, -1 if none), and plays the stop sound and particle only if the stop can still lead to
	/// a win.
	/// </summary>
	private void onSymbolStoppedOnReel(OddsData.SYMBOLS SymbolIdentifier, Symbol symbol, OddsData.SYMBOLS SymbolIdentifierSprite)
	{
		int reelIndex = -1;
		if (!symbolStops.ContainsKey (SymbolIdentifier)) {
				symbolStops.Add(SymbolIdentifier, 0);
			}
		
			symbolStops [SymbolIdentifier]++;
		
			for (int i = 0; i < reelSystem.reelsList.Count; i++) {
				if(reelSystem.reelsList[i].symbolList.Contains(symbol)){
					reelIndex = i;
				}
			}

		bool shouldPlaySound = false;
		// Continuous mode needs the symbol on every reel so far: a stop on reel index 2 plays only
		// when this is the third stop of that identifier, so 2 + 1 == 3.
		if (machineSettings.data.useContinousSpecialSymbolWin)
			shouldPlaySound = (reelIndex + 1 == symbolStops[SymbolIdentifier]);
		else {
			// Example with 5 reels, 3 needed and no fixed definition: a first stop on index 2
			// leaves 2 required and 2 reels left, so it plays; a first stop on index 3 leaves 2
			// required and 1 reel left, so it stays silent.
			int requiredSymbols = machineSettings.SYMBOL_STOP_DEFINITIONS.GetRequiredNumOfAppearanceToWin (SymbolIdentifier) - symbolStops [SymbolIdentifier];
			bool isFixed = false;
			int reelsLeft = machineSettings.SYMBOL_STOP_DEFINITIONS.GetReelsLeft(reelIndex,SymbolIdentifier,out isFixed);
			if (!isFixed) {
				// Without a fixed count from the definitions, the reels left are the ones after
				// this reel.
				reelsLeft = reelSystem.reelsList.Count-1-reelIndex;
			}
			shouldPlaySound = (requiredSymbols <= reelsLeft);
		}

		if (shouldPlaySound) {
			if(machineSettings.SYMBOL_STOP_DEFINITIONS.SymbolHasStoppedSound(SymbolIdentifier)){
				int occurance = symbolStops[SymbolIdentifier];
				// The clip may vary with how many times the identifier has stopped this spin.
				AudioClip clip = machineSettings.SYMBOL_STOP_DEFINITIONS.GetSymbolStoppedSound(SymbolIdentifier,occurance, machineSettings.MACHINE_TAG);
				SymbolStopDefinition symbolStop = machineSettings.SYMBOL_STOP_DEFINITIONS.symbolsList.Find(x => x.symbol == SymbolIdentifier);
				// Playback is keyed by the symbol name joined with the machine tag and uses the
				// definition's intervalBetweenSound.
				SoundManager.sharedManager().playEffectAndBlockForInterval(
					clip,symbolStop.symbol.ToString() + machineSettings.MACHINE_TAG,symbolStop.intervalBetweenSound);
			}
			if (machineSettings.SYMBOL_STOP_DEFINITIONS.SymbolHasStoppedParticle (SymbolIdentifier)) {
				SymbolStopDefinition symbolStop = machineSettings.SYMBOL_STOP_DEFINITIONS.symbolsList.Find(x => x.symbol == SymbolIdentifier);
				GameObject goToInstantiate = machineSettings.SYMBOL_STOP_DEFINITIONS.GetSymbolParticleEffect (SymbolIdentifierSprite, machineSettings.MACHINE_TAG);
				GameObject particleEffectAnim = (GameObject)GameObject.Instantiate(goToInstantiate);
				// Parented to the symbol with local position kept, then pushed half a unit toward
				// the camera on z.
				particleEffectAnim.transform.SetParent(symbol.transform,false);
				particleEffectAnim.transform.localPosition = Vector3.zero - new Vector3(0,0,0.5f);
				// Registered with the reel so it is removed at the next spin start even if its
				// timed destroy has not fired.
				reelSystem.reelsList[reelIndex].addReelObjectsToDestroyOnSpinStart(particleEffectAnim);
				float destroyTime = symbolStop.EffectDestroyDelay;
				// A delay of 0 in the definition falls back to 2 seconds.
				if(destroyTime == 0){
					destroyTime = 2;
				}
				GameObject.Destroy(particleEffectAnim,destroyTime);
			}
		}
	}

	/// <summary>
	/// Advances scatter build-up as each reel ends, only when the machine has build-up and the
	/// animator gives a start reel of 0 or more for this spin.
	/// </summary>
	private void OnReelAnimationEnded (int reelIndex)
	{
		if (machineSettings.HAS_SCATTER_BUILD_UP) {
			int startingSctterBuildupReel = ((SpinAnimator)spinAnimator).getStartingScatterBuildupReelIndex ();
			if (startingSctterBuildupReel < 0) {
				return;
			}
			// Any earlier build-up animation is stopped on each reel end that gets this far, even
			// when no new step follows.
			this.m_lineAnimator.stopPreviousBuildup ();
			// Example with a start reel of 3: reel indexes 2, 3 and 4 each add a step, while index
			// 0, lower indexes and manually stopped spins add none.
			if (0 < reelIndex && startingSctterBuildupReel - 1 <= reelIndex && !wasSpinStoppedManualy) {
				++this.scatterBuildUp;

				int currentReelOnDisplay = reelIndex + 1;
				// The configured list is checked against reelIndex + 1, and that same value is
				// passed to the build-up animation.
				if (machineSettings.data.scatterBuildupConfiguration.reelsToShowScatterBuildupOn.Contains (currentReelOnDisplay)) {
					if (((SpinAnimator)this.spinAnimator).m_ActiveReelTween [reelIndex] != null) {
						((SpinAnimator)this.spinAnimator).m_ActiveReelTween [reelIndex].timeScale = 10;
					}
					this.m_lineAnimator.ExecuteScatterBuildUpAnimation (reelIndex + 1, this.scatterBuildUp, 2);
				}
			}
		}
	}

	/// <summary>
	/// Clears any drawn line before showing the active lines up to the given one for 0.5 seconds.
	/// </summary>
	public void ShowAllActiveLines (int heighestActiveLine)
	{
		this.m_lineAnimator.clearLine ();
		this.m_lineAnimator.showActiveLines (heighestActiveLine, 0.5f);
	}

	/// <summary>
	/// Only waits; it delays the caller only when yielded, as in the single-show cycle, not when
	/// just started, as in the twice mode.
	/// </summary>
	private IEnumerator lineClearDelayRoutine(float delayDuration)
	{
		yield return new WaitForSeconds (delayDuration);
	}

	public bool isPaused ()
	{
		return this.wasPaused;
	}

	/// <summary>
	/// Raised by the spin animator's onAnimationEnd; regular and cascade machines get the full win
	/// coroutine, classic machines get displaySpinResultCallBack at once and the shorter coroutine,
	/// and other machine types start nothing.
	/// </summary>
	public void onSpinAnimationEnd()
	{
		if (this.spinAnimationEnd != null) {
			this.spinAnimationEnd();
		}

		if (this.machineSettings.MACHINE_TYPE == MachineType.REGULAR || this.machineSettings.MACHINE_TYPE == MachineType.CASCADE) {
			this.runningWinCoroutine = this.displayWinCoroutine ();
			StartCoroutine (this.runningWinCoroutine);
		} else if (this.machineSettings.MACHINE_TYPE == MachineType.CLASSIC) {
			this.displaySpinResultCallBack(spinResult);
			this.runningWinCoroutine = this.displayWinCoroutineClassic(spinResult);
			base.StartCoroutine (this.runningWinCoroutine);
		}
	}

	/// <summary>
	/// Returned as a Coroutine so callers can yield until BEFORE_SPIN_END wins have been shown and
	/// onSpinEnd has been raised.
	/// </summary>
	protected Coroutine EndSpin ()
	{
		return base.StartCoroutine (EndSpinRoutine ());
	}

	/// <summary>
	/// BEFORE_SPIN_END wins are collected and shown, with pause points, before onSpinEnd; spinEnded
	/// is set only after that display.
	/// </summary>
	protected IEnumerator EndSpinRoutine ()
	{
		if (!this.spinEnded) {
			this.SumUpSideExperiencesForWinPosition(SideExperienceWinPosition.BEFORE_SPIN_END);
			yield return this.DisplaySideExperienceWin(this.spinResult,SideExperienceWinPosition.BEFORE_SPIN_END);

			this.spinEnded = true;
			this.onSpinEnd(spinResult,e_spinSpeed);
		}
	}

	/// <summary>
	/// Ends the spin without collecting or showing BEFORE_SPIN_END wins.
	/// </summary>
	protected void oldEndSpin ()
	{
		if(!this.spinEnded){
			this.spinEnded = true;
			this.onSpinEnd(this.spinResult,this.e_spinSpeed);
		}
	}

	public bool IsDisplayingLines(){
		return this.isDisplayingLines;
	}

	public virtual bool canStopAnimationInProgress()
	{
		return this.spinAnimator.IsAnimatingSpin ();
	}

	/// <summary>
	/// Raises onPauseSpotEnter only when not already paused, so a listener can call Pause from it;
	/// the returned coroutine then waits until every pause key is released.
	/// </summary>
	public Coroutine PauseSpot() {
		if (!this.wasPaused) {
			onPauseSpotEnter ();
		}
		return StartCoroutine(this.PauseRoutine());
	}

	/// <summary>
	/// Polls once per fixed update; ends at once when not paused.
	/// </summary>
	public IEnumerator PauseRoutine() {
		while (this.wasPaused) {
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Classic display: the first line with a pay-table blink sized by win multiple, then jackpot,
	/// big win and level up, with a pause point before each, and EndSpin at the end.
	/// </summary>
	private IEnumerator displayWinCoroutineClassic (ISpinResult spinResult)
	{
		UnityEngine.Debug.Log ("CLASSIC coroutine ======");
		bool hasBigWin = (!(spinResult.bigWinType == BIG_WIN_TYPE.NONE));
		bool hasLevelUp = spinResult.hasLevelUp;
		bool hasJackpot = spinResult.hasJackpot;
		bool isAutoSpinBehaviour = (this.displayBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY);

		bool waitForLineDisplay = this.displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY ||
			this.displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE ||
			this.displayBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;

		yield return this.PauseSpot ();
		// Ends the spin early only when the behaviour does not wait for lines and there is no big
		// win or level up; the final EndSpin then does nothing because of spinEnded.
		if (!waitForLineDisplay && !hasBigWin && !hasLevelUp) {
			yield return EndSpin();
		}
		if (0 < spinResult.lineWinsList.Count) {
			float blinkingTimeDuration = 0;
			// Integer multiple of the bet; a bet of 0 throws DivideByZeroException here.
			long winFactor = spinResult.lineWinAmount / spinResult.bet;
			// Example: 700 won on a bet of 100 gives 7, so 4 seconds; 3–4 gives 2 seconds, above 8
			// gives 6, and below 3 gives none.
			if (winFactor < 5 && winFactor >= 3) {
				blinkingTimeDuration = 2;
			} else if (winFactor >= 5 && winFactor <= 8) {
				blinkingTimeDuration = 4;
			} else if (winFactor > 8) {
				blinkingTimeDuration = 6;
			}
			float delayTimeTillTheCoinsFallStarts = 0.5f;
			this.m_lineAnimator.BlinkPayTable(blinkingTimeDuration,this);
			this.m_lineAnimator.showLineWithSquares (spinResult.lineWinsList [winIndex]);
			yield return new WaitForSeconds (delayTimeTillTheCoinsFallStarts);
			this.m_lineAnimator.clearLine ();
			if (this.machineSettings.SpecialEffects.animateSymbolsOnWin) {
				this.animateSymbolsInARow (winIndex);
			}
			if(0 < blinkingTimeDuration){
				this.m_lineAnimator.ShootCoinsFromClassicMachine(blinkingTimeDuration,this,!hasBigWin);
				// Auto spin waits out the blink unless a big win follows; with no blink it waits
				// one second.
				if (isAutoSpinBehaviour && !hasBigWin) {
					yield return new WaitForSeconds(blinkingTimeDuration);
				}
			}else if (isAutoSpinBehaviour) {
				yield return new WaitForSeconds(1.0f);
			}
		} else {
			bool losingSpin = (spinResult.lineWinsList.Count == 0 && !hasBigWin);
			if (losingSpin) {
				if (displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE || isAutoSpinBehaviour) {
					yield return new WaitForSeconds (SpinDirector.delayLoseTime);
				}
			}
		}
		yield return PauseSpot ();
		bool jackpotWasCalled = false;
		// Two-pass loop: the first unpaused pass shows the win and waits one second, the next
		// unpaused pass clears the line and exits; while paused it polls every 0.1 seconds.
		while (hasJackpot) {
			if (wasPaused) {
				yield return new WaitForSeconds (0.1f);				
			}else if(jackpotWasCalled){
				m_lineAnimator.clearLine();
				hasJackpot = false;
			}else{
				WinningSymbolsCombination jackpotWin = spinResult.specialWins.Find (delegate(WinningSymbolsCombination win) {
					return win.symbolType == OddsData.SYMBOLS.JACKPOT;
				});
				this.m_lineAnimator.showLineWithSquares (jackpotWin,false);
				jackpotWasCalled = true;
				
				yield return new WaitForSeconds(1.0f);
			} 
		}
		yield return PauseSpot ();
		bool bigWinWasCalled = false;
		while (hasBigWin) {
			if (wasPaused) {
				yield return new WaitForSeconds (0.1f);				
			}else if(bigWinWasCalled){
				m_lineAnimator.clearLine();
				hasBigWin = false;
			}else{
				onWinCallBack (new BigWin (spinResult.winAmount,spinResult.bigWinType));
				bigWinWasCalled = true;
				
				yield return new WaitForSeconds(1.0f);
			} 
		}
		yield return PauseSpot ();
		bool levelUpWasCalled = false;
		while (hasLevelUp) {
			if (wasPaused) {
				yield return new WaitForSeconds (0.1f);				
			}else if(levelUpWasCalled){
				m_lineAnimator.clearLine();
				hasLevelUp = false;
			}else{
				onWinCallBack(new LevelUp(spinResult.levelUpAmount));
				levelUpWasCalled = true;
				
				yield return new WaitForSeconds(1.0f);
			} 
		}
		yield return PauseSpot ();
		yield return EndSpin();
	}

	public void changeSpinResult(ISpinResult spinResult){
		// Replaces the result read by every later step of a running display.
		this.spinResult = spinResult;
	}
	
	/// <summary>
	/// True when any position's list holds a win; beginSpin has already filled the
	/// AFTER_LINE_DISPLAY list, so such wins keep the regular coroutine from ending the spin early.
	/// </summary>
	private bool hasSideExperienceWins(){
		bool hasWins = false;
		foreach (SideExperienceWinPosition key in SideExperienceWinsDictionary.Keys) {
			if(getSideExperienceWinList(key).Count > 0){
				hasWins = true;
				break;
			}
		}
		
		return hasWins;
	}

	public bool hasSpecialResultToDisplay(){
		bool hasLevelUp = spinResult.hasLevelUp;
		bool hasScatter = spinResult.hasScatter;
		bool hasSideExperienceWin = hasSideExperienceWins ();
		// Any special win, level up, scatter or pending side-experience win counts.
		bool hasSpecialResultToDisplay = specialWinIndex < spinResult.specialWins.Count || hasLevelUp || hasSideExperienceWin || hasScatter;
		return hasSpecialResultToDisplay;
	}

	private bool hasBigWin(){
		return (!(spinResult.bigWinType == BIG_WIN_TYPE.NONE));
	}
	
	private bool getShouldWaitForLineDisplayByMachineType (DirectorDisplayBehaviour currentBehaviour)
	{
		// MATCH_ANY machines always wait for the line display, whatever the behaviour.
		if(machineSettings.CALCULATION_TYPE == CalculationType.MATCH_ANY){
			return true;			
		}
		return (currentBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY ||
		currentBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE ||
		currentBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY);
	}

	/// <summary>
	/// Slides each pattern definition over every window of its size, reel by reel and row by row; a
	/// window matches when all its cells hold the pattern symbol, none is already used, and at
	/// least one lies on a winning line.
	/// </summary>
	private IEnumerator DisplayResultPatternSymbolAnimations(MachineSettings settings, ISpinResult spinResult) {
		// Find elements in a sequence that correspond to a pattern, and aren't too close
		// Instantiate special symbol animation gameobject if exists over the animating symbols and display them
		List<GameObject> animations = new List<GameObject>();

		ResultSymbolData[][] symbols = spinResult.resultSet.actualSymbols;
		bool[][] inUseResultSetTable = new bool[symbols.Length][];

		for(var i=0; i<inUseResultSetTable.Length; i++) {
			inUseResultSetTable[i] = new bool[symbols[i].Length];
		}

		foreach (var patternDefinition in settings.SpecialEffects.resultPatternSymbolAnimationSetting.resultPatternSymbolAnimationDefinitions) {
			// Example: 5 reels of 3 rows and a 2×2 pattern try top-left corners x 0..3 and y 0..1.
			for(int x = 0; x <= symbols.Length - patternDefinition.width; x++) {
				for(int y = 0; y <= symbols[x].Length - patternDefinition.height; y++) {
					bool inSequence = true;
					bool inWinningLine = false;
					for(var _x=0; _x<patternDefinition.width; _x++) {
						for(var _y=0; _y<patternDefinition.height; _y++) {
							if(inUseResultSetTable[_x + x][_y + y] ||
								symbols[_x + x][_y + y].itemIdentifier != patternDefinition.symbol) {
								inSequence = false;
							}

							foreach(var lineWin in spinResult.lineWinsList) {
								foreach(var pos in lineWin.winningSymbols) {
									if((int)pos.x == _x + x && (int)pos.y == _y + y) {
										inWinningLine = true;
									}
								}
							}
						}
					}

					if(inSequence && inWinningLine) {
						// Found it! Send back the coordinates as well so we know where it is supposed to be on the screen
						GameObject animation = (GameObject) GameObject.Instantiate(ResourceManager.sharedManager.LoadPrefab(patternDefinition.getPrefabName(),machineSettings.MACHINE_TAG));
						// Placed at the top-left symbol's world position with z set to 0 by
						// scaling with (1, 1, 0).
						animation.transform.position = Vector3.Scale(Vector3.up + Vector3.right,this.reelSystem.reelsList[x].symbolList[y].transform.position);
						animations.Add(animation.gameObject);

						// Mark as used so additional animations won't overlap (each animation should be the same size)
						for(var _x=0; _x<patternDefinition.width; _x++) {
							for(var _y=0; _y<patternDefinition.height; _y++) {
								inUseResultSetTable[_x + x][_y + y] = true;
							}
						}

						AbstractResultPatternAnimation resultPatternAnimation = animation.GetComponent<AbstractResultPatternAnimation>();
						if(resultPatternAnimation) {
							resultPatternAnimation.init(this.reelSystem,x,y);
						}
					}
				}
			}
		}

		// The wait happens only when something was instantiated; every animation is destroyed
		// after it.
		if(animations.Count > 0) {
			yield return new WaitForSeconds(settings.SpecialEffects.resultPatternSymbolAnimationSetting.timeToWait);
		}

		foreach(var anim in animations) {
			Destroy(anim);
		}
	}
	
	private Coroutine DisplaySideExperienceWin(ISpinResult spinResult, SideExperienceWinPosition winPosition){
		return StartCoroutine(DisplaySideExperienceWinRoutine(spinResult, winPosition));
	}
	
	/// <summary>
	/// Raises each non-null win and yields a pause point after each, so a listener can Pause to
	/// hold the sequence until Continue; the list is cleared afterwards, and it must not gain wins
	/// while being enumerated.
	/// </summary>
	private IEnumerator DisplaySideExperienceWinRoutine(ISpinResult spinResult, SideExperienceWinPosition winPosition){
		foreach (IWin win in getSideExperienceWinList(winPosition)) {
			if(win != null){
				onWinCallBack(win);
			}
			yield return PauseSpot();
		}
		getSideExperienceWinList(winPosition).Clear();
	}

	private List<IWin> getSideExperienceWinList(SideExperienceWinPosition winPosition){
		return SideExperienceWinsDictionary [winPosition];
	}

	/// <summary>
	/// Raises the wins back to back with no pause points, then clears the list; used for
	/// AT_SPIN_START inside beginSpin.
	/// </summary>
	private void DisplaySideExperienceWins(ISpinResult spinResult, SideExperienceWinPosition winPosition){
		foreach (IWin win in getSideExperienceWinList(winPosition)) {
			if(win != null){
				onWinCallBack(win);
			}
		}
		getSideExperienceWinList(winPosition).Clear();
	}

	/// <summary>
	/// Asks every director in list order; before-line and after-line wins use their dedicated
	/// getters, all other positions use the generic one, and null wins are skipped. It appends, so
	/// summing a position twice before displaying it queues its wins twice.
	/// </summary>
	private void SumUpSideExperiencesForWinPosition(SideExperienceWinPosition winPosition){
		foreach (ISideExperienceDirector sideExperienceDirector in sideExperienceDirectors) {
			if(winPosition == SideExperienceWinPosition.BEFORE_LINE_DISPLAY){
				IWin win = sideExperienceDirector.getExperienceWinBeforeLineDisplay(spinResult);
				if(win != null){
					SideExperienceWinsDictionary[SideExperienceWinPosition.BEFORE_LINE_DISPLAY].Add(win);
				}
			}
			else if(winPosition == SideExperienceWinPosition.AFTER_LINE_DISPLAY){
				IWin win = sideExperienceDirector.getExperienceWinAfterLines(spinResult);
				if(win != null){
					SideExperienceWinsDictionary[SideExperienceWinPosition.AFTER_LINE_DISPLAY].Add(win);
				}
			}else{
				IWin win = sideExperienceDirector.getExperienceWinForPosition(spinResult,winPosition);
				if(win != null){
					getSideExperienceWinList (winPosition).Add (win);
				}
			}
		}
	}

	private void clearAllSideExperienceWins(){
		SideExperienceWinsDictionary[SideExperienceWinPosition.AFTER_LINE_DISPLAY].Clear();
		SideExperienceWinsDictionary[SideExperienceWinPosition.BEFORE_LINE_DISPLAY].Clear();
		SideExperienceWinsDictionary[SideExperienceWinPosition.AFTER_BIG_WIN_DISPLAY].Clear();
		SideExperienceWinsDictionary[SideExperienceWinPosition.AFTER_SCATTER_DISPLAY].Clear();
		SideExperienceWinsDictionary[SideExperienceWinPosition.AFTER_BONUS_DISPLAY].Clear();
		SideExperienceWinsDictionary[SideExperienceWinPosition.AT_SPIN_START].Clear();
		SideExperienceWinsDictionary[SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY].Clear();
		SideExperienceWinsDictionary[SideExperienceWinPosition.BEFORE_SPIN_END].Clear();
	}

	private IEnumerator displayWinCoroutine ()
	{
		// The flags below are captured once; the special-win loops clear their copies, not the
		// result.
		if(m_EntryPointsAnimations != null){
			m_EntryPointsAnimations.onWinCoroutineStart();
		}
		
		
		// Records that EndSpin already ran early so it is not started again before the line cycle.
		bool spinAnimationEnded = false;
		bool hasBonus = spinResult.hasBonus;
		bool hasScatter = spinResult.hasScatter;
		bool hasRespin = spinResult.hasRespin;
		bool hasLevelUp = spinResult.hasLevelUp;
		bool hasJackpot = spinResult.hasJackpot;
		bool hasMysteryBox = spinResult.hasMysteryBox;
		bool isAutoSpinBehaviour = (displayBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY);
		
		// Passed to symbol animations in the line cycle and turned off once each winning line has
		// been shown once.
		bool soundsShouldPlay = true;
		if (machineSettings.SpecialEffects.hasResultPatternSymbolAnimations) {
			yield return StartCoroutine(DisplayResultPatternSymbolAnimations(machineSettings,spinResult));
		}
		// BEFORE_LINE_DISPLAY wins were collected in beginSpin and are shown here, before any
		// line.
		yield return DisplaySideExperienceWin(spinResult, SideExperienceWinPosition.BEFORE_LINE_DISPLAY);
		
		if(0 < spinResult.lineWinsList.Count){
			foreach(WinningSymbolsCombination lineWin in spinResult.lineWinsList){
				// Each line's animations run one after another, each awaited before the next.
				foreach (System.Collections.IEnumerator animation in m_lineAnimator.showAnimationForLineWin(lineWin,SymbolAnimationEvents.ON_LINE_DISPLAY_WIN)) {
					yield return StartCoroutine(animation);
				}
			}
		}
		
		yield return PauseSpot();
		displaySpinResultCallBack(spinResult);
		
		bool waitForLineDisplay = getShouldWaitForLineDisplayByMachineType(displayBehaviour);
		if(machineSettings.SpecialEffects.symbolsSpriteAnimationOnWin && 0 < spinResult.lineWinsList.Count && machineSettings.data.specialEffects.animateSymbolsBeforeLines){
			yield return StartCoroutine(runSymbolsAnimationRoutine(SymbolAnimationEvents.ON_WINNING_LINE_DRAWING));
		}
		
		// With nothing special, no big win and no wait for lines, the spin ends now and only the
		// line cycle remains.
		if (!hasSpecialResultToDisplay() && !waitForLineDisplay && !hasBigWin ()) {
			yield return EndSpin();
			spinAnimationEnded = true;
		}

		isDisplayingWins = true;
		// Highlights all the winning symbols
		if (0 < spinResult.lineWinsList.Count) {
			if(m_EntryPointsAnimations != null){
				m_EntryPointsAnimations.beforeAllLinesShow();
			}
			
			// All lines are shown for 0.5 seconds in auto spin or 0.7 otherwise, and the coroutine
			// moves on after 0.75 seconds.
			float timeToWaitForLineDisplay = 0.75f;
			float timeToDisplayAllLines = 0;
			if(isAutoSpinBehaviour) { 
				timeToDisplayAllLines = 0.5f; 
			} else { 
				timeToDisplayAllLines = 0.7f; 
			}

			m_lineAnimator.showAllLines (spinResult.lineWinsList, timeToDisplayAllLines);
			yield return new WaitForSeconds (timeToWaitForLineDisplay);
			
			m_lineAnimator.clearLine ();
			if(m_EntryPointsAnimations != null){
				m_EntryPointsAnimations.runWinLinesAnimation(spinResult);
			}
		} else {
			if(m_EntryPointsAnimations != null){
				m_EntryPointsAnimations.resetEntryPointsData();
			}
			var losingSpin = (spinResult.lineWinsList.Count == 0 && !hasSpecialResultToDisplay() && !hasBigWin());
			
			if (losingSpin) {
				if (displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE || isAutoSpinBehaviour) {
					yield return new WaitForSeconds (SpinDirector.delayLoseTime);
				}
			}
		}
		
		yield return PauseSpot ();
		// AFTER_LINE_DISPLAY wins were also collected in beginSpin.
		yield return DisplaySideExperienceWin(spinResult, SideExperienceWinPosition.AFTER_LINE_DISPLAY);
		
		bool bonusWasCalled = false;
		
		if(m_EntryPointsAnimations != null && hasBonus){
			m_EntryPointsAnimations.runBonusWinAnimation();
		}

		// Same two-pass loop as the other special wins: the first unpaused pass shows the bonus
		// and waits one second, the next clears the line and exits.
		while (hasBonus) {
			if (wasPaused) {
				yield return new WaitForSeconds (0.1f);				
			}else if(bonusWasCalled){
				m_lineAnimator.clearLine();
				hasBonus = false;
			}else{
				WinningSymbolsCombination bonusWin = spinResult.specialWins.Find (delegate(WinningSymbolsCombination win) {
					return win.symbolType == OddsData.SYMBOLS.BONUS;
				});
				foreach (System.Collections.IEnumerator animation in m_lineAnimator.showAnimationForLineWin(bonusWin,SymbolAnimationEvents.ON_SPECIAL_WIN_DISPLAY)) {
					yield return StartCoroutine(animation);
				}
				m_lineAnimator.showLineWithSquares (bonusWin,false);
				bonusWasCalled = true;
				
				yield return new WaitForSeconds(1.0f);
			} 
		}
		// AFTER_BONUS_DISPLAY wins are asked for only after a bonus was shown.
		if(bonusWasCalled){
			SumUpSideExperiencesForWinPosition(SideExperienceWinPosition.AFTER_BONUS_DISPLAY);
			yield return DisplaySideExperienceWin(spinResult, SideExperienceWinPosition.AFTER_BONUS_DISPLAY);
		}
		
		yield return PauseSpot ();
		bool jackpotWasCalled = false;
		
		if(m_EntryPointsAnimations != null && hasJackpot){
			m_EntryPointsAnimations.runJackpotWinAnimation();
		}

		// Leaves by break instead of clearing hasJackpot, so the flag stays true for the big-win
		// check below.
		while (hasJackpot) {
			if (wasPaused) {
				yield return new WaitForSeconds (0.1f);				
			}else{  if(jackpotWasCalled){
				m_lineAnimator.clearLine();
				break;
			}else{
				WinningSymbolsCombination jackpotWin = spinResult.specialWins.Find (delegate(WinningSymbolsCombination win) {
					return win.symbolType == OddsData.SYMBOLS.JACKPOT;
				});
				foreach (System.Collections.IEnumerator animation in m_lineAnimator.showAnimationForLineWin(jackpotWin,SymbolAnimationEvents.ON_SPECIAL_WIN_DISPLAY)) {
					yield return StartCoroutine(animation);
				}
				m_lineAnimator.showLineWithSquares (jackpotWin,false);
				jackpotWasCalled = true;
				
				yield return new WaitForSeconds(1.0f);
			} }
		}
		// Mystery boxes use the same two-pass loop without an entry-points call.
		bool mysteryBoxCalled = false;
		while (hasMysteryBox) {
			if (wasPaused) {
				yield return new WaitForSeconds (0.1f);				
			}else if(mysteryBoxCalled){
				m_lineAnimator.clearLine();
				hasMysteryBox = false;
			}else{
				WinningSymbolsCombination mysteryBoxWin = spinResult.specialWins.Find (delegate(WinningSymbolsCombination win) {
					return win.symbolType == OddsData.SYMBOLS.MYSTERY_BOX;
				});
				foreach (System.Collections.IEnumerator animation in m_lineAnimator.showAnimationForLineWin(mysteryBoxWin,SymbolAnimationEvents.ON_SPECIAL_WIN_DISPLAY)) {
					yield return StartCoroutine(animation);
				}
				m_lineAnimator.showLineWithSquares (mysteryBoxWin,false);
				mysteryBoxCalled = true;
				
				yield return new WaitForSeconds(1.0f);
			} 
		}
		yield return PauseSpot ();
		bool bigWinWasCalled = false;
		
		bool shouldDisplayBigWin = hasBigWin ();
		// With shouldDisableBigWinOnJackpot, a jackpot spin shows no big win and so asks for no
		// AFTER_BIG_WIN_DISPLAY wins.
		if(machineSettings.data.jackpotConfiguration.shouldDisableBigWinOnJackpot){
			if (hasJackpot) {
				shouldDisplayBigWin = false;
			}
		}
		
		while (shouldDisplayBigWin) {
			if (wasPaused) {
				yield return new WaitForSeconds (0.1f);				
			}else if(bigWinWasCalled){
				m_lineAnimator.clearLine();
				shouldDisplayBigWin = false;
			}else{
				BigWin win = new BigWin (spinResult.winAmount,spinResult.bigWinType);
				// Only wins whose type is WIN_TYPE.BIG_WIN get the entry-points big-win animation;
				// onWinCallBack receives every kind.
				if(m_EntryPointsAnimations != null && win.getWinType() == WIN_TYPE.BIG_WIN){
					m_EntryPointsAnimations.runBigWinAnimation (win);
				}
				onWinCallBack(win);
				bigWinWasCalled = true;
				
				yield return new WaitForSeconds(1.0f);
			} 
		}
		if(bigWinWasCalled){
			SumUpSideExperiencesForWinPosition(SideExperienceWinPosition.AFTER_BIG_WIN_DISPLAY);
			yield return DisplaySideExperienceWin(spinResult, SideExperienceWinPosition.AFTER_BIG_WIN_DISPLAY);
		}
		yield return PauseSpot ();
		
		bool levelUpWasCalled = false;
		
		while (hasLevelUp) {
			if (wasPaused) {
				yield return new WaitForSeconds (0.1f);				
			}else if(levelUpWasCalled){
				m_lineAnimator.clearLine();
				hasLevelUp = false;
			}else{
				onWinCallBack(new LevelUp(spinResult.levelUpAmount));
				levelUpWasCalled = true;
				
				yield return new WaitForSeconds(1.0f);
			} 
		}
		
		yield return PauseSpot();
		bool scatterWasCalled = false;
		
		if(m_EntryPointsAnimations != null && hasScatter){
			m_EntryPointsAnimations.runScatterWinAnimation();
		}

		while (hasScatter) {
			if (wasPaused) {
				yield return new WaitForSeconds (0.1f);				
			}else if(scatterWasCalled){
				m_lineAnimator.clearLine();
				hasScatter = false;
			}else{
				// BEFORE_SCATTER_DISPLAY wins are collected and shown first, inside the loop, so
				// they also wait for a pause.
				SumUpSideExperiencesForWinPosition(SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY);
				yield return DisplaySideExperienceWin(spinResult, SideExperienceWinPosition.BEFORE_SCATTER_DISPLAY);
				WinningSymbolsCombination scatterWin = spinResult.specialWins.Find (delegate(WinningSymbolsCombination win) {
					return win.symbolType == OddsData.SYMBOLS.SCATTER;
				});
				// Without a scatter special win, a ScatterWin carrying the free-spin count is
				// raised directly with no one-second wait.
				if (scatterWin == null) {
					onWinCallBack(new ScatterWin (spinResult.freeSpins));
				} else {
					foreach (System.Collections.IEnumerator animation in m_lineAnimator.showAnimationForLineWin(scatterWin,SymbolAnimationEvents.ON_SPECIAL_WIN_DISPLAY)) {
						yield return StartCoroutine(animation);
					}
					
					m_lineAnimator.showLineWithSquares (scatterWin,false);
					yield return new WaitForSeconds(1.0f);
				}
				scatterWasCalled = true;
			}
		}
		if(scatterWasCalled){
			SumUpSideExperiencesForWinPosition(SideExperienceWinPosition.AFTER_SCATTER_DISPLAY);
			yield return DisplaySideExperienceWin(spinResult, SideExperienceWinPosition.AFTER_SCATTER_DISPLAY);
		}
		
		yield return PauseSpot ();
		
		if (!spinAnimationEnded) {
			// While free spins are still expected, their pre-end symbol animations run before the
			// spin ends.
			if(freeSpinCounter > 0)
			{
                yield return StartCoroutine(runSymbolsAnimationRoutine(SymbolAnimationEvents.ON_BEFORE_SPIN_ENDED_DURING_FREESPINS));
			}
			yield return EndSpin ();
		}
		// Yields one frame between ending the spin and starting the line cycle.
		yield return null;
		
		
		isDisplayingWins = false;
		bool allLineWinsDisplayed = false;
		
		bool isToDisplayAllLines = false;
		
		// spinResult.lineWinsList: all win lines filtered by hitting win symbol count
		// spinResult.lineWins: all win results even none filtered
		// spinResult.scatterWinLines: all the scatters that exist in the result.
		
		// Display win lines performing regular machine display behavior
		this.isDisplayingLines = true;
		
		bool disableSpinEndLines = false; // This is a flag used when the respin experience is on, won't display the lines

		// The first director asking to disable spin-end lines ends the spin and stops the
		// coroutine, so no line cycle runs.
		foreach (ISideExperienceDirector sideExpDirector in sideExperienceDirectors) {
			if(sideExpDirector.disableSpinEndLines(spinResult)){
				disableSpinEndLines = true;
				break;
			}
		}

		if (disableSpinEndLines) {
			yield return this.EndSpin();
			yield break;
		}

		// Counts down once per line shown so sounds stop after the first full pass.
		int winningLines = spinResult.lineWinsList.Count;

		
		// In this mode each line is shown twice, with animations started only on the first show of
		// the first pass, and the all-lines view is also shown twice before a longer wait; this
		// loop never exits, so the loop below runs only when the setting is off.
		if(machineSettings.data.specialEffects.animateWinLinesTwice){
			
			var isFirstShow = true;
			var shouldAnimationsPlay = true;
			float halfIntervalBetweenLineShows = 0.375f;
			var shouldDelayAfterAllLines = false;
			
			while (true) {
				shouldDelayAfterAllLines = false;
				m_lineAnimator.clearLine ();
				
				if (winIndex < spinResult.lineWinsList.Count) {
					isToDisplayAllLines = false;
					m_lineAnimator.showLineWithSquares (spinResult.lineWinsList [winIndex]);
					if (isFirstShow && shouldAnimationsPlay) {
						if (machineSettings.SpecialEffects.animateSymbolsOnWin) {
							animateSymbolsInARow (winIndex);			
						}
						if (machineSettings.SpecialEffects.symbolsSpriteAnimationOnWin) {
							StartCoroutine (runSymbolAnimationsOnWinningLineCoroutine (winIndex, soundsShouldPlay));
						}
					}
					if (!isFirstShow) {
						winIndex += 1;
					}
					// Toggles between first and second show; winIndex moves on only after the
					// second, so a line stays up for two 0.375-second cycles.
					isFirstShow = !isFirstShow;
					
					
				} else {
					shouldAnimationsPlay = false;
					// Highlights all the winning symbols
					if (0 < spinResult.lineWinsList.Count) {
						m_lineAnimator.showAllLines (spinResult.lineWinsList, 0.7f);
						StartCoroutine(lineClearDelayRoutine (0.7f));
						
						isToDisplayAllLines = true;
					}
					if(!isFirstShow){
						winIndex = 0;
						shouldDelayAfterAllLines = true;
					}
					
					isFirstShow = !isFirstShow;
				}
				
				if (0 < winningLines && isFirstShow) {
					winningLines--;
				} else if (winningLines <= 0) {
					soundsShouldPlay = false;
				}

				yield return new WaitForSeconds (halfIntervalBetweenLineShows);
				m_lineAnimator.clearLine ();
				if (shouldDelayAfterAllLines) {
					yield return new WaitForSeconds (halfIntervalBetweenLineShows*3);
				} else {
					yield return new WaitForSeconds (halfIntervalBetweenLineShows);
				}
			}
			
		}
		while (true) {
			m_lineAnimator.clearLine ();
			if (winIndex < spinResult.lineWinsList.Count) {
				isToDisplayAllLines = false;
				m_lineAnimator.showLineWithSquares (spinResult.lineWinsList [winIndex]);
				if (machineSettings.SpecialEffects.animateSymbolsOnWin) {
					animateSymbolsInARow (winIndex);			
				}
				
				if (machineSettings.SpecialEffects.symbolsSpriteAnimationOnWin) {
					// Started without yield, so the symbol animations run alongside the line
					// timing.
					StartCoroutine (runSymbolAnimationsOnWinningLineCoroutine (winIndex, soundsShouldPlay));
				}
				winIndex += 1;
			} else {
				if (!allLineWinsDisplayed) {
					allLineWinsDisplayed = true;
				}
				
				// Highlights all the winning symbols
				if (0 < spinResult.lineWinsList.Count) {
					m_lineAnimator.showAllLines (spinResult.lineWinsList, 0.7f);
					yield return StartCoroutine(lineClearDelayRoutine (0.7f));

					m_lineAnimator.clearLine ();
					isToDisplayAllLines = true;
				}
				winIndex = 0;
			}
			// Single lines stay 1 second. The all-lines view stays 0.7 seconds and is followed by
			// a 1.5 second wait.
			float timeToDisplayFor = isToDisplayAllLines ? 1.5f : 1.0f;

			if (0 < winningLines) {
				winningLines--;
			} else {
				soundsShouldPlay = false;
			}
			yield return new WaitForSeconds (timeToDisplayFor);
		}
	}

	/// <summary>
	/// Plays each winning symbol's line-drawing animation in order, awaiting each, then waits 0.05
	/// × its position, so the fourth symbol adds 0.15 seconds.
	/// </summary>
	IEnumerator runSymbolAnimationsOnWinningLineCoroutine(int lineIndex, bool soundShouldPlay = true) {
		WinningSymbolsCombination lineWinData = spinResult.lineWinsList [lineIndex];
		
		List<Vector2> winningSymbolsIndexes = lineWinData.winningSymbols;
		for (int i = 0; i < winningSymbolsIndexes.Count; i++) {
			Symbol symbol = reelSystem.getSymbol ((int)winningSymbolsIndexes [i].x, (int)winningSymbolsIndexes [i].y);
			IEnumerator animation = symbol.getAnimationForEvent (SymbolAnimationEvents.ON_WINNING_LINE_DRAWING,i,soundShouldPlay);
			if (animation != null) {
				yield return StartCoroutine (animation);
				yield return new WaitForSeconds (0.05f * i);
			}
		}
	}
	
	/// <summary>
	/// Gathers the winning symbols of all lines, keeping repeats when a symbol is on several lines,
	/// plays each one's animation for the event with sound off, and adds one second only if at
	/// least one animation existed.
	/// </summary>
	IEnumerator runSymbolsAnimationRoutine(SymbolAnimationEvents symbolAnimationEvent = SymbolAnimationEvents.ON_WINNING_LINE_DRAWING) {
		bool wasThereAnAnimation = false;
		List<Vector2> winningSymbolsIndices = new List<Vector2>();
		for(int i = 0; i < spinResult.lineWinsList.Count; i++){
			WinningSymbolsCombination lineWinData = spinResult.lineWinsList [i];
			winningSymbolsIndices.AddRange(lineWinData.winningSymbols);
		}
		for (int i = 0; i < winningSymbolsIndices.Count; i++) {
			Symbol symbol = reelSystem.getSymbol ((int)winningSymbolsIndices [i].x, (int)winningSymbolsIndices [i].y);
			IEnumerator animation = symbol.getAnimationForEvent (symbolAnimationEvent,i,false);
			if(animation != null){
				wasThereAnAnimation = true;
				yield return StartCoroutine (animation);
			}
		}
		if(wasThereAnAnimation){
			yield return new WaitForSeconds(1.0f);
		}else{
			yield break;
		}
	}
	
	/// <summary>
	/// Scales each winning symbol up over 0.25 seconds and back over 0.25; line wins start 0.1
	/// seconds apart, so 3 symbols start at 0, 0.1 and 0.2 and the last ends at 0.7, while WAYS
	/// machines start all at 0.1.
	/// </summary>
	private void animateSymbolsInARow (int lineWinIndex)
	{
		// Animate only on line symbols animation
		GoTweenFlow tweenFlow = new GoTweenFlow ();
		
		WinningSymbolsCombination lineWinData = spinResult.lineWinsList [lineWinIndex];
		
		List<Vector2> winningSymbolsIndexes = lineWinData.winningSymbols;
		for (int i = 0; i < winningSymbolsIndexes.Count; i++) {
			Symbol symbol = reelSystem.getSymbol ((int)winningSymbolsIndexes [i].x, (int)winningSymbolsIndexes [i].y);
			
			if (machineSettings.data.calculationType != CalculationType.WAYS) {
				tweenFlow.insert (i * 0.1f, tweenSymbolScale (symbol, machineSettings.SpecialEffects.animateSymbolsOnWinTargetSize, 0.25f));
				tweenFlow.insert (i * 0.1f + 0.25f, tweenSymbolScale (symbol, 1f, 0.25f));
			} else {
				tweenFlow.insert (0.1f, tweenSymbolScale (symbol, machineSettings.SpecialEffects.animateSymbolsOnWinTargetSize, 0.25f));
				tweenFlow.insert (0.35f, tweenSymbolScale (symbol, 1f, 0.25f));
			}
		}
		tweenFlow.play ();
	}
	
	/// <summary>
	/// Builds an unstarted tween on the sprite's transform, not the symbol root, setting x and y to
	/// the factor and z to 1; the completion callback does nothing.
	/// </summary>
	private GoTween tweenSymbolScale (Symbol symbol, float scaleFactor, float tweenTime)
	{
		GoTweenConfig config = new GoTweenConfig ();
		config.setEaseType (GoEaseType.BackOut);
		ScaleTweenProperty scaleProp = new ScaleTweenProperty (new Vector3 (scaleFactor, scaleFactor, 1), false);
		config.addTweenProperty (scaleProp);
		config.setEaseType (GoEaseType.Linear);
		GameObject symbolObject = symbol.sprite.gameObject;
		GoTween goTween = new GoTween (symbolObject.transform, tweenTime, config, delegate(AbstractGoTween tween) {
		});
		return goTween;
	}

	/// <summary>
	/// Subscribed to the line animator in Construct; scatter and plain lines take the line's own
	/// amount, while bonus, jackpot and mystery-box wins read their data from the current result.
	/// Every director may add data to the win before it is raised.
	/// </summary>
	public void onLineDisplayed(WinningSymbolsCombination lineWinData){
		IWin nextWin;
		if (lineWinData.symbolType == SYMBOLS.SCATTER) {
			nextWin = new ScatterWin (lineWinData.winAmount);
		} else if (lineWinData.symbolType == OddsData.SYMBOLS.BONUS) {
			BonusResult bonusResult = this.spinResult.bonusResult;
			nextWin = new BonusWin(bonusResult.bonusWin,bonusResult.bonusScore,bonusResult.bonusMultiplier,bonusResult.bonusResultData);
		} else if (lineWinData.symbolType == OddsData.SYMBOLS.JACKPOT) {
			nextWin = new JackpotWin(this.spinResult.jackpotWin, this.spinResult.jackpotType, this.spinResult.shouldDisplayJackpotWinScreen);
		} else if (lineWinData.symbolType == OddsData.SYMBOLS.MYSTERY_BOX) {
			nextWin = new MysteryBoxWin(this.spinResult.mysteryBoxWin);
		} else {
			nextWin = new LineWin (lineWinData.winAmount);
		}
		
		foreach (ISideExperienceDirector sideExperienceExpDir in sideExperienceDirectors) {
			sideExperienceExpDir.addExperienceDataToWin(spinResult, nextWin);
		}
		this.onWinCallBack(nextWin);
	}

	/// <summary>
	/// A key already held changes nothing, so each key needs one Continue.
	/// </summary>
	public void Pause(string pauseKey)
	{
		if(!currentPauseKeys.Contains(pauseKey)){
			currentPauseKeys.Add(pauseKey);
			wasPaused = true;
		}
	}

	/// <summary>
	/// Example: after Pause("a") and Pause("b"), Continue("a") stays paused and Continue("b")
	/// resumes; an unknown key still resumes when no keys are held.
	/// </summary>
	public void Continue(string pauseKey)
	{
		if(currentPauseKeys.Contains(pauseKey)){
			currentPauseKeys.Remove(pauseKey);
		}
		if(currentPauseKeys.Count == 0)
		{
			wasPaused = false;
		}
	}

	/// <summary>
	/// Clears the drawn line and stops the coroutine; the handle is kept, so a later stop call
	/// targets the same coroutine.
	/// </summary>
	public void StopWinCoroutine ()
	{
		if(this.runningWinCoroutine != null) {
			this.m_lineAnimator.clearLine();
			base.StopCoroutine (this.runningWinCoroutine);
		}
	}
	
	
	
	public virtual void startSpin (ISpinResult spinResult, DirectorDisplayBehaviour displayBehaviour, SPIN_SPEED_SETTINGS speed)
	{
		wasSpinStoppedManualy = false;

		// Regular, cascade and classic machines stop the previous display the same way; other
		// types leave it running.
		if ((this.machineSettings.MACHINE_TYPE == MachineType.REGULAR || this.machineSettings.MACHINE_TYPE == MachineType.CASCADE)) {
			if(this.runningWinCoroutine != null) {
				StopCoroutine (runningWinCoroutine);
			}
		} else if (this.machineSettings.MACHINE_TYPE == MachineType.CLASSIC) {
			if(this.runningWinCoroutine != null) {
				StopCoroutine (runningWinCoroutine);
			}
		}
		this.isDisplayingLines = false;
		this.isDisplayingWins = false;
		this.spinEnded = false;
		this.winIndex = 0;
		this.specialWinIndex = 0;
		this.displayBehaviour = displayBehaviour;
		// A line animation still running is finished first, and beginSpin follows 0.3 seconds
		// later.
		if (m_lineAnimator.isDuringAnimation) {
			StartCoroutine (finishAnimatingLineNow (spinResult, speed));
		} else {
			beginSpin (spinResult, speed);
		}
		
	}

	public bool IsDisplayingWins(){
		return this.isDisplayingWins;
	}
	
	public virtual bool IsCurrentReelMoving (int reelIndex)
	{
		// Returns whether the animator can still stop that reel.
		return this.spinAnimator.CanStopReelAnimation(reelIndex);
	}
	
	public bool IsReelAnimationStarted ()
	{
		return this.spinAnimator.IsAnimatingSpin();
	}

	/// <summary>
	/// Order matters: free-spin bookkeeping first, per-spin counters cleared before reels stop, the
	/// result stored before onSpinStart, and side-experience wins collected for the display before
	/// reels land.
	/// </summary>
	protected void beginSpin (ISpinResult spinResult, SPIN_SPEED_SETTINGS speed)
	{
		this.handleScatterPreSpinAnimation (spinResult);
		
		this.symbolStops.Clear ();
		this.scatterBuildUp = 0;

		this.e_spinSpeed = speed;
		this.m_lineAnimator.clearLine ();
		this.clearAllSideExperienceWins();
		
		this.spinResult = spinResult;
		this.onSpinStart (spinResult);

		foreach(Reel reel in this.reelSystem.reelsList) {
			reel.onSpinStart();
		}
		
		// The override applies to this spin only and is cleared at the end of this method.
		if (!this.shouldOverrideSpinSpeed) {
			this.spinAnimator.animateSpin (spinResult, speed);
		} else {
			this.spinAnimator.animateSpin (spinResult, this.e_overridingSpinSpeed);
		}
		
		if(this.onStopSpinCanBePerformedEvent != null) {
			this.onStopSpinCanBePerformedEvent();
		}

		if(machineSettings.ENABLE_FLYING_SACK || machineSettings.ENABLE_DIAMOND_SACK) {
			if(spinResult.sackWinType != SackWinType.NONE) {
				this.onWinCallBack(new FlyingSackWin(spinResult.flyingSackWinAmount,spinResult.sackWinType));
			}
		}

		// Before-line and after-line wins are collected now for the win coroutine; spin-start wins
		// are collected and shown at once.
		this.SumUpSideExperiencesForWinPosition(SideExperienceWinPosition.BEFORE_LINE_DISPLAY);
		this.SumUpSideExperiencesForWinPosition(SideExperienceWinPosition.AFTER_LINE_DISPLAY);
		this.SumUpSideExperiencesForWinPosition(SideExperienceWinPosition.AT_SPIN_START);

		this.DisplaySideExperienceWins(spinResult,SideExperienceWinPosition.AT_SPIN_START);
		this.shouldOverrideSpinSpeed = false;
	}
	
	/// <summary>
	/// Example: a result with 10 free spins raises the counter to 10, and with
	/// ShouldAnimateOnScatterSpin this spin decrements it to 9 without animating; later spins
	/// decrement and animate until the spin that finds 0 with wasInScatter set animates once more
	/// and resets. Without an entry-points animator, or if it does not animate on scatter spins,
	/// the counter only grows.
	/// </summary>
	private void handleScatterPreSpinAnimation (ISpinResult spinResult)
	{
		if (spinResult.freeSpins > 0) {
			this.freeSpinCounter += spinResult.freeSpins;
		}
		if (this.m_EntryPointsAnimations != null) {
			if (this.freeSpinCounter > 0 && this.m_EntryPointsAnimations.ShouldAnimateOnScatterSpin) {
				this.freeSpinCounter--;
				this.wasInScatter = true;
				if (!this.isFirstScatter) {
					this.m_EntryPointsAnimations.runScatterSpinAnimation();
				}
				this.isFirstScatter = false;
			} else if (this.freeSpinCounter == 0 && this.m_EntryPointsAnimations.ShouldAnimateOnScatterSpin && this.wasInScatter) {
				this.wasInScatter = false;
				this.m_EntryPointsAnimations.runScatterSpinAnimation();
				this.isFirstScatter = true;
			}
		}
	}

	/// <summary>
	/// Marks the spin as stopped by hand so no further scatter build-up steps are taken this spin.
	/// </summary>
	public virtual void StopReelMovement (int reelIndex, int currentFirstVisibleSymbolOnReel)
	{
		this.wasSpinStoppedManualy = true;
		this.spinAnimator.StopReelAnimation(reelIndex,currentFirstVisibleSymbolOnReel);
	}
	
	/// <summary>
	/// Forces the current line animation to finish, then gives it 0.3 seconds before the new spin
	/// begins.
	/// </summary>
	protected virtual IEnumerator finishAnimatingLineNow (ISpinResult spinResult, SPIN_SPEED_SETTINGS speed)
	{
		this.m_lineAnimator.finishLineAminationNow ();
		yield return new WaitForSeconds (0.3f);
		this.beginSpin (spinResult, speed);
	}
	
	public void setIsAutoSpinOn (bool isAutoSpinOn)
	{
		this.isAutoSpinOn = isAutoSpinOn;
	}
	
	/// <summary>
	/// Takes effect at the next beginSpin only.
	/// </summary>
	public void overrideSpinSpeedThisSpin (SPIN_SPEED_SETTINGS speed)
	{
		this.e_overridingSpinSpeed = speed;
		this.shouldOverrideSpinSpeed = true;
	}
	
	/// <summary>
	/// Returns the first active GameObject found with an IEntryPointsAnimator component, or null
	/// when none is found; which one is first is not defined when several exist.
	/// </summary>
	private IEntryPointsAnimator findEntryPointsAnimator ()
	{
		object[] allGameobjects = UnityEngine.Object.FindObjectsOfType (typeof(GameObject));
		foreach (object o in allGameobjects) {
			GameObject go = (GameObject)o;
			IEntryPointsAnimator animator = (IEntryPointsAnimator)go.GetComponent (typeof(IEntryPointsAnimator));
			if (animator != null) {
				return animator;
			}
		}
		return null;
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	#endregion Functions
}

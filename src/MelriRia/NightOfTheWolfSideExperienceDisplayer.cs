/*
 * Drives a slot machine's side feature on screen: a progress bar with a coin total, wild overlays
 * on symbols, collection animations for valued symbols, and a timed picking bonus.
 * DisplaySideExperience is called for each win and branches on the win position. It starts
 * coroutines for collection and the bonus, then calls onWinEnd at once, after a zero-second wait,
 * or when the bonus screen closes. The BarValue and BarCoinValue setters update the clipped
 * sprite, particle mask and text, and Go tweens drive them by property name. Wild overlays are
 * held in wildToReelDict until the last free spin hands them to their reels.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Obtained through Create, which searches the parent's hierarchy for an existing component
	/// instead of constructing one. The property setters and coroutines use the Inspector
	/// references without null checks.
	/// </summary>
	public class NightOfTheWolfSideExperienceDisplayer : MonoBehaviour, ISideExperienceDisplayer

	{
		private MachineSettings machineSettings;

		public GameObject wildPrefab;
		public tk2dClippedSprite barFillClippedSprite;
		public TextMeshPro barValueText;

		private float barValue;

		/// <summary>
		/// Expected in 0..1: the clip width is the fill fraction, and the mask x runs linearly from
		/// -200 at 0 to 300 at 1. For example, 0.4 gives a clip width of 0.4 and a mask x of 0.
		/// </summary>
		public float BarValue
		{
			get { return barValue; }
			set
			{
				barValue = value;
				barFillClippedSprite.ClipRect = new Rect(0f, 0f, barValue, 1f);
				var partclesMaskXpositon = -200f + 500f * barValue;
				particleMask.transform.localPosition = new Vector3(partclesMaskXpositon, particleMask.transform.localPosition.y, particleMask.transform.localPosition.z);
			}
		}

		private float barCoinValue;

		/// <summary>
		/// Values of 1000 or more are shown with no decimals and smaller ones with two. For
		/// example, 1234.7 shows as 1,235 and 12.3 as 12.30 in a culture that groups with commas.
		/// </summary>
		public float BarCoinValue
		{
			get { return barCoinValue; }
			set
			{
				barCoinValue = value;
				string unitOfMeasure = string.Empty;

				if (barCoinValue >= 1000f)
				{
					unitOfMeasure = "N0";
				}
				else
				{
					unitOfMeasure = "N2";
				}

				barValueText.text = barCoinValue.ToString(unitOfMeasure);
			}
		}

		/// <summary>
		/// Maps each wild overlay made before the spin ends to the reel of the symbol it covers. On
		/// the last free spin each one is handed over with addReelObject and the map is cleared.
		/// </summary>
		private Dictionary<GameObject, Reel> wildToReelDict = new Dictionary<GameObject, Reel>();
		/// <summary>
		/// Value layers whose collection has finished; each is destroyed with a 5 second delay at
		/// the start of the next DisplaySideExperience call.
		/// </summary>
		private List<GameObject> itemsToDestroyOnNextSpin = new List<GameObject>();

		/// <summary>
		/// Kept so setBarProgression can destroy a running bar tween before starting a new one on
		/// the same property.
		/// </summary>
		private GoTween barValueTween;
		private GoTween barCoinValueTween;

		public GameObject particlesEndPoint;

		public GameObject barGameObject;
		public GameObject particleMask;
		public GameObject fadeLayerPrefab;
		public GameObject bigWolfPrefab;
		public Reel[] reels;
		public ParticleSystem[] sideEmitters;

		public AudioClip wolfHowlClip;
		public AudioClip wolfGrowl;
		public AudioClip wolfSliceHitSound;
		public AudioClip moonAnimationSound;
		public AudioClip moonCollectSound;
		public AudioClip wolfSliceEndingSound;
		private bool shouldForceRoundNumbers = false;

		private void Awake()
		{
			// A click on the bar shows the tooltip through onBarClick.
			barButton.OnClick += onBarClick;
		}

		/// <summary>
		/// Stores the settings on the component found under parent and returns it. The settings are
		/// needed later to load the picking bonus prefab by machine tag.
		/// </summary>
		public static ISideExperienceDisplayer Create(MachineSettings machineSettings, GameObject parent)
		{
			var bonus = parent.GetComponentInChildren<NightOfTheWolfSideExperienceDisplayer>();
			bonus.Construct(machineSettings, parent);
			return bonus;
		}

		private void Construct(MachineSettings machineSettings, GameObject parent)
		{
			this.machineSettings = machineSettings;
		}

		/// <summary>
		/// Each path reports to onWinEnd once. It fires at once when nothing is shown or when the
		/// win comes before the spin ends, after a zero-second wait when symbols are only
		/// collected, and from the bonus screen's close handler when there is a reward. That reward
		/// is spinReward times pickingMultiplier, so 50 and 3 report 150.
		/// </summary>
		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			if (itemsToDestroyOnNextSpin.Count > 0)
			{
				foreach (GameObject gameObject in itemsToDestroyOnNextSpin)
				{
					Destroy(gameObject, 5f);
				}
			}

			bool shouldSkipBonus = true;

			if (win != null && win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE)
			{
				var sideExperienceWin = (ISideExperienceWin)win;
				if (sideExperienceWin.getSideWinType() == SIDE_WIN_TYPE.NIGHT_OF_WOLF_WIN)
				{
					var wolfWin = sideExperienceWin as NightOfTheWolfSideExperienceWin;
					if (wolfWin.getWinPosition() == SideExperienceWinPosition.BEFORE_SPIN_END)
					{
						// On the last free spin the stored overlays go to their reels and the bar
						// is shown again. On any other spin a new overlay is made for each symbol
						// flagged shouldTurnWild.
						if (wolfWin.getResultData() != null && wolfWin.getResultData().isLastFreeSpin)
						{
							foreach (KeyValuePair<GameObject, Reel> wildToReelItem in wildToReelDict)
							{
								wildToReelItem.Value.addReelObject(wildToReelItem.Key);
							}
							wildToReelDict.Clear();

							barGameObject.SetActive(true);
						}
						else
						{
							var symbolList = wolfWin.getSymbolsSideExperienceData();
							foreach (var symbolData in symbolList)
							{
								if (symbolData.shouldTurnWild)
								{
									GameObject wild = Instantiate(wildPrefab);
									// Offset by -0.001 on z from the symbol it covers.
									wild.transform.position = symbolData.symbol.transform.position + new Vector3(0, 0, -0.001f);
									wild.GetComponentInChildren<tk2dSpriteAnimator>().Play();
									wild.GetComponentInChildren<ParticleSystem>().Play();
									SoundManager.sharedManager().playEffectAndBlockForInterval(wolfGrowl, "wolfGrowl", 2f);
									wildToReelDict.Add(wild, symbolData.reelObject);
								}
							}

							if (wolfWin.getResultData().shouldDisableBar)
							{
								barGameObject.SetActive(false);
							}
						}
					}
					else if (wolfWin.getWinPosition() == SideExperienceWinPosition.DURING_SPIN)
					{
						if (isThereCollectible(wolfWin.getSymbolsSideExperienceData()))
						{
							shouldSkipBonus = false;
							StartCoroutine(collectSymbolsCoroutine(wolfWin.getSymbolsSideExperienceData()));
							// The bar tween starts at the same time as the collection coroutine,
							// not after it.
							setBarProgression(wolfWin.getResultData());
						}

						// Checked even when nothing is collected, so a reward on its own still
						// starts the bonus.
						if (wolfWin.getResultData().spinReward != 0)
						{
							shouldSkipBonus = false;
							StartCoroutine(pickingGameRoutine(wolfWin, () => onWinEnd(wolfWin.getResultData().spinReward * wolfWin.getResultData().pickingMultiplier)));
						}
						else if (!shouldSkipBonus)
						{
							// Even a zero delay defers onWinEnd to a later frame, after this
							// method has returned.
							StartCoroutine(winEndDelay(0f, () => onWinEnd(0)));
						}
					}
				}
			}

			//If we do not have anything to display on a win end, we trigger the next win right away
			if (shouldSkipBonus == true)
			{
				onWinEnd(0);
			}
		}

		/// <summary>
		/// After 1.5 s the side emitters start. Each picture layer then moves +500 on local y,
		/// relative to its position, every 0.3 s with a hit sound, followed by the ending sound, 2
		/// s, the howl and 1.5 s more. With n layers the bonus screen appears after about 5 + 0.3n
		/// seconds.
		/// </summary>
		IEnumerator pickingGameRoutine(NightOfTheWolfSideExperienceWin wolfWin, Action onWinEnd)
		{
			GameObject bonusPicture = Instantiate(bigWolfPrefab);
			var wolfLayers = bonusPicture.GetComponent<NightOfTheWolfBonusPicture>().getLayers();

			yield return new WaitForSeconds(1.5f);

			foreach (var emitter in sideEmitters)
			{
				emitter.Play();
			}

			for (int i = 0; i < wolfLayers.Length; i++)
			{
				GoTween fallAnimation = wolfLayers[i].transform.localPositionTo(0.3f, new Vector3(0, 500, 0), true);
				SoundManager.sharedManager().playEffect(wolfSliceHitSound, null);
				Go.addTween(fallAnimation);
				yield return new WaitForSeconds(0.3f);
			}

			SoundManager.sharedManager().playEffect(wolfSliceEndingSound, null);
			yield return new WaitForSeconds(2f);

			SoundManager.sharedManager().playEffect(wolfHowlClip, null);

			yield return new WaitForSeconds(1.5f);

			foreach (var emitter in sideEmitters)
			{
				emitter.Stop();
			}

			GameObject bonusPrefab = ResourceManager.sharedManager.LoadPrefab("PickingBonus", machineSettings.MACHINE_TAG);
			GameObject bonusObject = Instantiate(bonusPrefab);

			// Registered before the game loop starts. On close it zeroes the coin text at once,
			// tweens the bar to 0 over 3 s and then reports the win end.
			bonusObject.GetComponent<Screen>().onClose += (Screen screen) =>
			{
				BarCoinValue = 0f;

				GoTweenConfig config = new GoTweenConfig();
				var property = new FloatTweenProperty("BarValue", 0f, false);
				config.addTweenProperty(property);
				barValueTween = new GoTween(this, 3f, config, delegate (AbstractGoTween t) { });
				Go.addTween(barValueTween);
				onWinEnd();
			};

			// The coin total is rounded up before it is passed, so 12.3 becomes 13. The big
			// picture is destroyed right after the loop is started.
			bonusObject.GetComponent<NightOfTheWolfPickingGame>().runPickingGameLoop(wolfWin.getResultData().numberOfPicks, wolfWin.getResultData().pickingMultiplier, Mathf.Ceil(BarCoinValue));
			Destroy(bonusPicture);
		}


		/// <summary>
		/// Caps barProgression at 100 on the result data object itself and destroys any running bar
		/// tweens. It then tweens BarCoinValue to collectValue and BarValue to barProgression/100
		/// over 1.5 s, so a progression of 130 fills the bar to 1.
		/// </summary>
		private void setBarProgression(NightOfTheWolfSideExperienceResultData nightOfTheWolfSideExperienceResultData)
		{
			shouldForceRoundNumbers = false;
			if (nightOfTheWolfSideExperienceResultData.barProgression > 100)
			{
				nightOfTheWolfSideExperienceResultData.barProgression = 100;
			}

			if (barValueTween != null)
			{
				barValueTween.destroy();
			}

			if (barCoinValueTween != null)
			{
				barCoinValueTween.destroy();
			}

			// True when collectValue is within 0.01 of a whole number, for example 4.995 or 5.004.
			if (nightOfTheWolfSideExperienceResultData.collectValue % 1 == 0 || nightOfTheWolfSideExperienceResultData.collectValue % 1 < 0.01 || ((1 - (nightOfTheWolfSideExperienceResultData.collectValue % 1) < 0.01)))
			{
				shouldForceRoundNumbers = true;
			}

			GoTweenConfig secondconfig = new GoTweenConfig();
			var coinProperty = new FloatTweenProperty("BarCoinValue", nightOfTheWolfSideExperienceResultData.collectValue, false);
			secondconfig.addTweenProperty(coinProperty);
			barCoinValueTween = new GoTween(this, 1.5f, secondconfig, delegate (AbstractGoTween t) { });
			Go.addTween(barCoinValueTween);

			GoTweenConfig config = new GoTweenConfig();
			var property = new FloatTweenProperty("BarValue", nightOfTheWolfSideExperienceResultData.barProgression / 100f, false);
			config.addTweenProperty(property);
			barValueTween = new GoTween(this, 1.5f, config, delegate (AbstractGoTween t) { });
			Go.addTween(barValueTween);

		}

		/// <summary>
		/// Returns true at the first collectable entry; an empty list gives false.
		/// </summary>
		private bool isThereCollectible(List<NightOfTheWolfSideExperienceSymbolData> list)
		{
			foreach (var data in list)
			{
				if (data.isCollectable)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Runs in three steps half a second apart. First, collectable value layers start their
		/// animation and move under this displayer. Next, each moves back 5 in local z, fades its
		/// text, shrinks to 0.35 and flies to particlesEndPoint. Last, its sprite turns fully
		/// transparent and it is queued for destruction on the next call.
		/// </summary>
		IEnumerator collectSymbolsCoroutine(List<NightOfTheWolfSideExperienceSymbolData> list)
		{

			foreach (var data in list)
			{
				if (data.isCollectable)
				{
					data.valueLayer.GetComponentInChildren<tk2dSpriteAnimator>().Play();
					SoundManager.sharedManager().playEffectAndBlockForInterval(moonAnimationSound, "moonAnim", 1f);
					// Setting parent keeps the world position, so the layer stays in place but no
					// longer follows the symbol's reel.
					data.valueLayer.gameObject.transform.parent = null;
					data.valueLayer.transform.parent = transform;
				}
			}
			//Animate values
			yield return new WaitForSeconds(0.5f);

			foreach (var data in list)
			{
				if (data.isCollectable)
				{
					data.valueLayer.transform.localPosition -= new Vector3(0, 0, 5f);
					Go.addTween(data.valueLayer.GetComponentInChildren<TextMeshPro>().Fade(0.25f, 0f));
					Go.addTween(data.valueLayer.gameObject.transform.scaleTo(0.5f, new Vector3(0.35f, 0.35f, 1), false));
					Go.addTween(data.valueLayer.gameObject.transform.positionTo(0.5f, particlesEndPoint.transform.position, false));
					data.valueLayer.GetComponentInChildren<ParticleSystem>().Play();
				}
			}

			yield return new WaitForSeconds(0.5f);
			SoundManager.sharedManager().playEffectAndBlockForInterval(moonCollectSound, "moonCollect", 1f);
			foreach (var data in list)
			{
				if (data.isCollectable)
				{
					data.valueLayer.GetComponentInChildren<tk2dSprite>().color = new Color(1, 1, 1, 0);
					itemsToDestroyOnNextSpin.Add(data.valueLayer);
				}
			}
		}

		/// <summary>
		/// A null callback is skipped.
		/// </summary>
		private IEnumerator winEndDelay(float delayTime, Action onCompleteDelay)
		{
			yield return new WaitForSeconds(delayTime);
			if (onCompleteDelay != null)
			{
				onCompleteDelay();
			}
		}

		/// <summary>
		/// Restores the bar from the spin result without tweens, and the simulated click shows the
		/// tooltip. If several entries have this type the last one wins; with none the bar keeps
		/// its current values.
		/// </summary>
		public void DisplayInitialState(ResultSet spinResult)
		{
			barButton.SimulateClick();
			NightOfTheWolfSideExperienceResultData nightOfTheWolfSideExperienceResultData = new NightOfTheWolfSideExperienceResultData();

			foreach (var sideExperienceData in spinResult.GetSideExperiencesResultData())
			{
				if (sideExperienceData.type == SideExperienceDataType.NIGHT_OF_THE_WOLF)
				{
					nightOfTheWolfSideExperienceResultData = (NightOfTheWolfSideExperienceResultData)sideExperienceData;
					BarCoinValue = nightOfTheWolfSideExperienceResultData.collectValue;
					BarValue = nightOfTheWolfSideExperienceResultData.barProgression / 100f;
				}
			}
		}

		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{
			// chain is only assigned in onBarClick, so the tooltip fades out here only after it
			// has been shown at least once.
			if (chain != null)
			{
				Go.killAllTweensWithTarget(tooltip);
				GoTween tooltipHideTween = tooltip.Fade(0.3f, 0f);
				Go.addTween(tooltipHideTween);
			}
		}

		[SerializeField]
		private tk2dUIItem barButton;

		[SerializeField]
		private SpriteRenderer tooltip;
		private bool toolTipAnimationIsRunning = false;

		private GoTweenChain chain;

		/// <summary>
		/// Stops any running tooltip fade, then builds a chain that fades in over 0.3 s, holds for
		/// 7 s and fades out over 0.3 s.
		/// </summary>
		private void onBarClick()
		{
			Go.killAllTweensWithTarget(tooltip);
			chain = new GoTweenChain();

			GoTween tooltipAppearTween = tooltip.Fade(0.3f, 1f);
			GoTween tooltipHideTween = tooltip.Fade(0.3f, 0f);
			chain.append(tooltipAppearTween).appendDelay(7f).append(tooltipHideTween);
			chain.play();
		}

		/// <summary>
		/// Kills the tooltip tweens so none keep running once this object is destroyed.
		/// </summary>
		private void OnDestroy()
		{
			Go.killAllTweensWithTarget(tooltip);
		}

		/// <summary>
		/// Returns true for every win.
		/// </summary>
		public bool hasSideExperienceToDisplay(IWin win)
		{
			return true;
		}

		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue { get; set; }
		public bool shouldDisableQuickSpin { get; set; }
		public bool shouldDisableStopSpin { get; set; }


		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
		{

		}

		public void SetOnDisplayWinGain(Action<long> onWinGain)
		{

		}

		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
		{

		}

		public void DisplaySideExperienceOnSpinEnd()
		{
			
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
		{

		}

		public void onBetUpPressed()
		{

		}

		public void onBetDownPressed()
		{

		}

		public void onMaxBetPressed()
		{

		}

		public void OnAutoSpinStatusChanged(bool isAutoSpinOn)
		{

		}
	}
}

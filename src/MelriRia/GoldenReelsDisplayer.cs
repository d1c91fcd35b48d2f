/*
 * Plays the golden reels bonus round on screen from the spin events that the side experience
 * precomputed. DisplaySideExperience starts mainRoutine, which outlines the triggering symbols and
 * swaps the slot view for the feature camera and reels. After a tap, for each spin event it
 * rotates the circular reels to the stored offsets, lifts the symbols of each line win while
 * counting up Win, and drops new stacked wilds between spins. Reel offsets live in the ReelHolder
 * array between the spin and the line-win step, and the stacked_symbols dictionary ties each
 * wild's GameObject to the stacked wilds placed on it. When the spins finish it restores the base
 * view and passes the total win to onWinEnd.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Vectrosity;

namespace MelriRia
{
	/// <summary>
	/// Golden reels displayer game object. Handles display all victory animations and 
	/// install particle effects and sand particle.
	/// </summary>
	public class GoldenReelsDisplayer : MonoBehaviour, ISideExperienceDisplayer
	{
		/// <summary>
		/// Pairs a circular reel with the offset it last stopped at; offset is written when a spin
		/// tween is built and read when locating the symbols of a line win.
		/// </summary>
		private class ReelHolder
		{
			public CircularReel reel;
			public int offset;
		}

		private LineDrawer m_LineDrawer = new LineDrawer("goldencityslots", false);

		[SerializeField]
		private Machine m_Machine;

		[SerializeField]
		private GameObject m_GuiObject;
		[SerializeField]
		private GameObject m_Camera;

		private MachineGUI m_MachineGui;

		[SerializeField]
		private GameObject m_BgObject;
		[SerializeField]
		private GameObject m_SymbolCollectionObject;

		[SerializeField]
		private Color	m_LineWinHighLightColor;
		[SerializeField]
		private Color	m_StackedSymbolHightLightColor;

		[SerializeField]
		private GameObject m_LineWinTextObject;
		[SerializeField]
		private GameObject m_GamesCountTextObject;
		[SerializeField]
		private GameObject m_InfoTextObject;

		private ITextComponent m_LineWinText;
		private ITextComponent m_InfoText;
		private ITextComponent m_GamesCountText;

		[SerializeField]
		private Animation m_EnviromentAnimations;
		[Space(10)]
		[SerializeField]
		private GameObject m_StackedWildPrefab;
		[SerializeField]
		private GameObject	m_StackedWildParticlePrefab;
		[SerializeField]
		private GameObject	m_SandParticlePrefab;

		[SerializeField]
		private	CircularReel[] m_ReelObjects;
		/// <summary>
		/// Built in Awake with one holder per entry of m_ReelObjects in the same order, so reel
		/// index i in the spin data maps to m_Reels[i].
		/// </summary>
		private ReelHolder[] m_Reels;

		[SerializeField]
		private	tk2dUIItem	m_ScreenButton;
		[SerializeField]
		private AudioClip	m_FeatureSound;

		private long m_WinValue;

		/// <summary>
		/// Pushes highlight squares toward the camera in z, once when computing the corners and
		/// again on the drawn line object, two units in total.
		/// </summary>
		private static readonly float Z_VALUE_OFFSET = 1;


		/// <summary>
		/// Gets or sets the win value showed in the screen.
		/// </summary>
		/// <value>The win.</value>
		public long Win
		{
			// Setting the value also rewrites the line win text, which lets the win tween in
			// mainRoutine animate the on-screen counter through this property by name.
			set
			{
				m_WinValue = value;

				m_LineWinText.text = m_WinValue.ToString();
			}
			get
			{
				return m_WinValue;
			}
		}

		/// <summary>
		/// Unity method called when game object intializes.
		/// </summary>
		private void Awake()
		{
			m_LineWinText 		= m_LineWinTextObject.GetComponent<ITextComponent>();
			m_InfoText 			= m_InfoTextObject.GetComponent<ITextComponent>();
			m_GamesCountText 	= m_GamesCountTextObject.GetComponent<ITextComponent>();

			m_Reels = new ReelHolder[m_ReelObjects.Length]; 

			for(int i = 0 ; i < m_ReelObjects.Length ; i++)
			{
				ReelHolder reel_holder = new ReelHolder();
				m_Reels[i] = reel_holder;
				reel_holder.reel = m_ReelObjects[i];
			}
		}

		/// <summary>
		/// Unity method called when game object first update.
		/// </summary>
		private void Start()
		{
			// Feature-only objects start hidden; mainRoutine turns them on when the bonus begins
			// and off again at its end.
			m_GuiObject.SetActive(false);
			m_GamesCountTextObject.SetActive(false);
			m_InfoTextObject.SetActive(false);
			m_Camera.SetActive(false);

			m_MachineGui = m_Machine.machineGUI;
		}

		/// <summary>
		/// Sets callback to trigger when free spins update.
		/// </summary>
		/// <param name="onFreeSpinsUpdate">On free spins update.</param>
		public void SetOnFreeSpinsUpdate(Action onFreeSpinsUpdate)
		{
			// Unused
		}

		/// <summary>
		/// Sets callback to trigger when win gain.
		/// </summary>
		/// <param name="onWinGain">On win gain.</param>
		public void SetOnDisplayWinGain(Action<long> onWinGain)
		{
			// Unused
		}

		/// <summary>
		/// Unity method called when game object updates.
		/// </summary>
		private void Update()
		{}

		/// <summary>
		/// Draws the lines and squares win animation.
		/// </summary>
		/// <param name="symbols">Symbols.</param>
		private void drawWinAnimation(GoldenReelsSymbolData[] symbols)
		{
			// Each symbol and reel pair here was filled in by ReelGoldenReels.HandleResultSymbol
			// when the result symbols were shown.
			foreach(GoldenReelsSymbolData symbol_item in symbols)
			{
				// Caching
				Symbol symbol	= symbol_item.symbol;
				Reel reel = symbol_item.reel;
				
				Bounds bounds	 = reel.getViewportBounds();
				Vector3 oldCenter = symbol.getSymbolBounds();
				Vector3 center 	 = symbol.getSymbolPosition();
				Vector2 symbolSize = new Vector2(reel.getSymbolWidth(), reel.getSymbolHeight());
				
				//Calculate the positions for the square.
				Vector3 point0 = new Vector3(
					center.x - symbolSize.x / 2,
					center.y + symbolSize.y / 2,
					center.z - Z_VALUE_OFFSET);
				
				// The square's top and bottom are clamped to the reel viewport so a symbol cut off
				// by the window edge gets an outline that stays inside the window; only y is
				// clamped, x keeps the full symbol width.
				float topBorder = bounds.center.y + bounds.extents.y;
				
				if(point0.y > topBorder)
				{
					point0.Set(point0.x, topBorder, point0.z);
				}
				
				float bottomBorder = bounds.center.y - bounds.extents.y;
				
				Vector3 point1 = new Vector3(
					center.x + symbolSize.x / 2,
					center.y - symbolSize.y / 2,
					center.z - Z_VALUE_OFFSET);

				if(point1.y < bottomBorder)
				{
					point1.Set(point1.x, bottomBorder, point1.z);
				}
				
				VectorLine line;
				// DrawSquare can return null, in which case no z shift is applied.
				if( (line = m_LineDrawer.DrawSquare(point0, point1, new Color(), 1, true)) != null)
				{
					line.vectorObject.transform.position += new Vector3(0, 0, -Z_VALUE_OFFSET);
				}
			}
		}



		/// <summary>
		/// Main routine of the side experience. Calculations, animations and sounds are made 
		/// inside this coroutine. 
		/// </summary>
		/// <returns>The routine.</returns>
		/// <param name="win">Win.</param>
		/// <param name="onWinEnd">On win end.</param>
		private IEnumerator mainRoutine(GoldenReelsWin win, Action<long> onWinEnd)
		{
			// Triggering symbols stay outlined on the base reels for three seconds before the
			// scene switches.
			drawWinAnimation(win.triggeringSymbols);

			yield return new WaitForSeconds(3f);

			SoundManager.sharedManager().crossInBackgroundMusic(m_FeatureSound);

			m_Camera.SetActive(true);
			m_GuiObject.SetActive(true);
			m_BgObject.SetActive(false);
			m_LineWinTextObject.SetActive(false);
			m_SymbolCollectionObject.SetActive(false);

			// Maps each wild block on the feature reels to the stacked wild objects currently
			// sitting on it, newest first. Keys come from the first spin event's set, and later
			// lookups in the place-wilds step assume wilds keep the same positions in every set.
			Dictionary<GameObject, List<GameObject>> stacked_symbols = new Dictionary<GameObject, List<GameObject>>();
			for(int reel = 0 ; reel < win.data.spinEvents[0].set.REEL_COUNT ; reel++)
			{
				for(int row = 0 ; row < win.data.spinEvents[0].set.REEL_SIZE ; row++)
				{
					int set_symbol_type = win.data.spinEvents[0].set.symbols[reel][row].type;
					if(set_symbol_type == 0)
					{
						stacked_symbols.Add(
							m_Reels[reel].reel.getSymbolObject(row), 
							new List<GameObject>()
						);
					}
				}
			}

			foreach(ReelHolder reel_holder in m_Reels)
			{
				// Random start angle in 30 degree steps: Range(0, 12) yields 0 to 11, so 0 to 330
				// degrees.
				reel_holder.reel.RotationX = UnityEngine.Random.Range(0, 12) * 30f;
			}

			m_MachineGui.HideBars(1f);
			m_EnviromentAnimations.Play("GR_StartAnim");
			while(m_EnviromentAnimations.isPlaying)
			{
				yield return null;
			}

			m_InfoTextObject.SetActive(true);
			m_InfoText.text = "YOU WON " + win.data.spinEvents.Length + "CLICK ON THE DOOR WHEN YOU ARE READY TO START"; 

			bool	user_clicked = false;
			// The lambda sets a captured flag that the loop below polls once per frame.
			Action	user_click_action = () => {
				user_clicked = true;
			};

			m_ScreenButton.gameObject.SetActive(true);
			m_ScreenButton.OnClick += user_click_action;
			while(!user_clicked)
			{
				yield return null;
			}
			m_ScreenButton.gameObject.SetActive(false);
			// Unsubscribing keeps this handler from piling up on the button across later runs of
			// the feature.
			m_ScreenButton.OnClick -= user_click_action;

			m_InfoTextObject.SetActive(false);

			m_EnviromentAnimations.Play("GR_EntryAnim");
			while(m_EnviromentAnimations.isPlaying)
			{
				yield return null;
			}

			m_GamesCountTextObject.SetActive(true);

			// Reset once before the spins, so the counter accumulates across every spin event
			// rather than per spin.
			Win = 0;

			for(int spin_index = 0 ; spin_index < win.data.spinEvents.Length ; spin_index++)
			{
				m_GamesCountText.text = "SPINS: " + (spin_index + 1) + "/" + win.data.spinEvents.Length;

				GoldenReelsSideExperience.SpinEvent spin_event = win.data.spinEvents[spin_index];

				GoTweenFlow tweens = new GoTweenFlow();
				for(int reel = 0 ; reel < m_Reels.Length ; reel++)
				{
					ReelHolder reel_holder = m_Reels[reel];
					// Wraps the previous stop angle back into one turn so each spin travels about
					// the same distance; C# % keeps the sign, so -480 becomes -120.
					reel_holder.reel.RotationX = reel_holder.reel.RotationX % 360;
					
					int reel_offest = spin_event.reelsOffset[reel];
					
					GoTweenConfig spin_config = new GoTweenConfig();
					// The target angle is one full backward turn plus 30 degrees per offset, so
					// offset 4 gives -480; twelve 30 degree steps cover the 0 to 11 offset range.
					spin_config.floatProp("RotationX", -360 - 30 * reel_offest);
					spin_config.easeType = GoEaseType.BackIn;
					
					// Each reel runs half a second longer than the previous one, 3 s for reel 0 up
					// to 5 s for reel 4, so they stop left to right; inserting all at time 0 makes
					// them start together.
					GoTween rot_tween = Go.to(reel_holder.reel, 3 + 0.5f * reel, spin_config);
					
					// Stored for the line-win step, which finds each winning symbol at this offset
					// plus the line's row.
					m_Reels[reel].offset = reel_offest;

					rot_tween.easeType = GoEaseType.BackIn;
					tweens.insert(0, rot_tween);
				}
				tweens.play();
				
				yield return StartCoroutine(tweens.waitForCompletion());
				
				if(spin_event.lineWins.Length > 0)
				{
					m_LineWinTextObject.SetActive(true);

					float iteration_duration = 0.75f;
					
					foreach(GoldenReelsSideExperience.LineWin line_win in spin_event.lineWins)
					{
						GoTweenFlow line_tweens = new GoTweenFlow();
						
						int stacked_symbol_count = 0;
						for(int reel = 0 ; reel < line_win.symbols.Length ; reel++)
						{
							ReelHolder reel_holder = m_Reels[reel];
							// The winning symbol's object on this reel is found by adding the
							// stopped offset to the line's row index.
							GameObject symbol_obj = reel_holder.reel.getSymbolObject(reel_holder.offset + line_win.line[reel]);
							
							GoTweenConfig raise_config = new GoTweenConfig();
							raise_config.materialColor(m_LineWinHighLightColor * 3f, "_EmissionColor");
							raise_config.localPosition(new Vector3(0, 40, 0));
							raise_config.easeType = GoEaseType.ExpoOut;
							GoTween raise_tween = Go.to(symbol_obj.transform.transform, iteration_duration, raise_config);
							line_tweens.insert(0, raise_tween);
							
							// Stacked wilds on a winning wild are lit and popped one after
							// another; their completion handler swaps each for a particle and
							// destroys it.
							if(stacked_symbols.ContainsKey(symbol_obj))
							{
								List<GameObject> stacked_symbol_list = stacked_symbols[symbol_obj];
								for(int stacked_wild_index = 0 ; stacked_wild_index < stacked_symbol_list.Count ; stacked_wild_index++)
								{
									GameObject stacked_wild = stacked_symbol_list[stacked_wild_index];
									
									GoTweenConfig emi_config = new GoTweenConfig();
									emi_config.materialColor(m_StackedSymbolHightLightColor * 3f, "_EmissionColor", true);
									emi_config.easeType = GoEaseType.ElasticOut;
									GoTween emi_tween = Go.to(stacked_wild, iteration_duration, emi_config);
									emi_tween.setOnCompleteHandler((t) => {
										GameObject particle = Instantiate(m_StackedWildParticlePrefab) as GameObject;
										GameObject target_wild = (GameObject)((GoTween)t).target;
										particle.transform.parent = this.transform;
										particle.transform.position = target_wild.transform.position;
										particle.transform.rotation = target_wild.transform.rotation;
										particle.transform.Rotate(new Vector3(90, 0), Space.Self);
										Destroy(target_wild);
									});
									// Start times run on across the whole line: with 2 wilds on
									// the first symbol and 1 on the next, they pop at 0.75 s, 1.5
									// s and then 0.75 + 2 × 0.75 = 2.25 s.
									line_tweens.insert(iteration_duration + (stacked_wild_index + stacked_symbol_count) * iteration_duration, emi_tween);
								}

								// Clearing after scheduling keeps a later line win or the final
								// cleanup from reaching wilds already set to be destroyed by the
								// completion handler.
								stacked_symbol_count += stacked_symbol_list.Count;
								stacked_symbol_list.Clear();
							}
						}

						
						GoTweenConfig win_config = new GoTweenConfig();
						// The counter tweens from the current Win to Win plus this line's prize,
						// starting after the raise and lasting 0.75 s plus 0.75 s per popped wild;
						// 3 wilds give 3 s.
						win_config.addTweenProperty(new LongTweenProperty("Win", line_win.win + Win, false));
						win_config.easeType = GoEaseType.Linear;
						line_tweens.insert(iteration_duration, Go.to(this, iteration_duration + iteration_duration * stacked_symbol_count, win_config));
						
						line_tweens.play();
						
						yield return StartCoroutine(line_tweens.waitForCompletion());
						
						// Lower them
						
						line_tweens = new GoTweenFlow();
						
						// Every raised symbol returns to its resting position with emission off
						// before the next line win is shown.
						for(int reel = 0 ; reel < line_win.symbols.Length ; reel++)
						{
							ReelHolder reel_holder = m_Reels[reel];
							GameObject symbol_obj = reel_holder.reel.getSymbolObject(reel_holder.offset + line_win.line[reel]);
							
							GoTweenConfig lower_config = new GoTweenConfig();
							lower_config.materialColor(Color.black, "_EmissionColor");
							lower_config.localPosition(new Vector3(0, 0, 0));
							lower_config.easeType = GoEaseType.ExpoOut;
							GoTween lower_tween = Go.to(symbol_obj.transform, iteration_duration, lower_config);

							line_tweens.insert(0, lower_tween);
						}
						
						line_tweens.play();
						
						yield return StartCoroutine(line_tweens.waitForCompletion());
					}
				}
				
				// Place wilds
				if(spin_index < win.data.spinEvents.Length - 1)
				{
					// Skipped after the last spin, since no further spin follows to show them;
					// each wild whose multiplier the side experience raised gets a new stacked
					// wild dropped onto it.
					GoTweenFlow stacked_wilds_tweens = new GoTweenFlow();
					
					for(int reel = 0 ; reel < spin_event.set.REEL_COUNT ; reel++)
					{
						ReelHolder reel_holder = m_Reels[reel];
						
						for(int row = 0; row < spin_event.set.REEL_SIZE ; row++)
						{
							GoldenReelsSideExperience.Symbol symbol = spin_event.set.symbols[reel][row];
							
							if(symbol.type == 0 && symbol.multiplier > 0)
							{
								GameObject symbol_block = m_Reels[reel].reel.getSymbolObject(row);
								GameObject stacked_wild_obj = Instantiate(m_StackedWildPrefab) as GameObject;
								
								// Inserted at the front so the list stays newest first.
								stacked_symbols[symbol_block].Insert(0, stacked_wild_obj);
								
								stacked_wild_obj.transform.SetParent(symbol_block.transform, false);
								stacked_wild_obj.transform.localPosition = new Vector3(0, 1000f, 0);
								
								// Each new wild lands higher by its multiplier, at 335 + 22 ×
								// multiplier: multiplier 1 stops at 357 and 2 at 379, on top of
								// the previous one.
								GoTween drop_tween = stacked_wild_obj.transform.localPositionTo(1, new Vector3(0, 335 + symbol.multiplier * 22, 0));
								drop_tween.easeType = GoEaseType.ElasticOut;
								stacked_wilds_tweens.insert(0, drop_tween);
								
								GoTweenConfig emi_config = new GoTweenConfig();
								emi_config.materialColor(m_StackedSymbolHightLightColor * 3f, "_EmissionColor", true);
								emi_config.easeType = GoEaseType.ElasticOut;
								// Go.from starts the wild at the highlight emission and returns it
								// to its own color; inserted at 1 s, it follows the one-second
								// drop.
								GoTween emi_tween = Go.from(stacked_wild_obj, 1, emi_config);
								stacked_wilds_tweens.insert(1, emi_tween);
							}
						}
					}
					
					stacked_wilds_tweens.play();
					
					yield return StartCoroutine(stacked_wilds_tweens.waitForCompletion());
				}
				
				yield return new WaitForSeconds(0.5f);
				
				m_LineWinTextObject.SetActive(false);
			}

			foreach(ReelHolder reel_holder in m_Reels)
			{
				// One sand burst per reel, offset by the reel's position from wherever the prefab
				// itself is placed.
				GameObject smoke_particle = Instantiate(m_SandParticlePrefab) as GameObject;
				smoke_particle.transform.position += reel_holder.reel.transform.position;
				smoke_particle.transform.parent = this.transform;
			}
			
			m_GamesCountTextObject.SetActive(false);

			m_EnviromentAnimations.Play("GR_ExitAnim");
			while(m_EnviromentAnimations.isPlaying)
			{
				yield return null;
			}
			
			// Stacked wilds that never popped are destroyed here; popped ones were already cleared
			// from their lists.
			foreach(List<GameObject> stacked_symbol_list in stacked_symbols.Values)
			{
				foreach(GameObject stacked_symbol in stacked_symbol_list)
				{
					Destroy(stacked_symbol);
				}
			}

			m_Camera.SetActive(false);
			m_BgObject.SetActive(true);
			m_SymbolCollectionObject.SetActive(true);
			m_GuiObject.SetActive(false);
			m_MachineGui.ShowBars(1f);

			SoundManager.sharedManager().crossInSpinSound();

			// Reports the total precomputed by the side experience, not the animated Win value.
			onWinEnd(win.data.win);
		}

		/// <summary>
		/// Displays the side experience.
		/// </summary>
		/// <param name="win">Win.</param>
		/// <param name="isStopSpinPressed">If set to <c>true</c> is stop spin pressed.</param>
		/// <param name="onWinEnd">On win end.</param>
		public void DisplaySideExperience(IWin win, bool isStopSpinPressed, Action<long> onWinEnd)
		{
			// Starts the coroutine and returns at once; completion is signalled through onWinEnd.
			StartCoroutine(mainRoutine(win as GoldenReelsWin, onWinEnd));
		}


		/// <summary>
		/// These spin and bet hooks are left empty; the feature runs only through
		/// DisplaySideExperience.
		/// </summary>
		public void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{}

		public void DisplaySideExperienceOnFollowUpSpin(ISpinResult spinResult)
		{}

		public void DisplaySideExperienceOnSpinEnd()
		{}

		public void DisplayInitialState(ResultSet spinResult)
		{}

		public bool hasSideExperienceToDisplay(IWin win)
		{
			// The cast runs only once the win type is known to be a side experience, because &&
			// stops at the first false test.
			bool returnValue = 
			(
				win.getWinType() == WIN_TYPE.SIDE_EXPERIENCE &&
			    ((ISideExperienceWin)win).getSideWinType() == SIDE_WIN_TYPE.GOLDEN_REELS_WIN
			);

			return returnValue;
		}

		public bool shouldPromptProgressLossOnExit ()
		{
			return false;
		}

		public IStageData getStageDataByContext(MachineStageDataContext context)
		{
			return null;
		}

		public void OnMachineExit()
		{}

		public void onBetUpPressed()
		{}

		public void onBetDownPressed()
		{}

		public void onMaxBetPressed()
		{}

		#region on resize

		public Action<GameObject, Action<Screen>> addScreenToScreenLaunchingQueue {
			get {
				return null;
			}
			set {
			}
		}

		#endregion

		#region events sound handling

		public bool shouldDisableQuickSpin {
			get {
				return false;
			}
		}

		public bool shouldDisableStopSpin {
			get {
				return false;
			}
		}

		public void OnAutoSpinStatusChanged(bool isAutoSpinOn) {
			// Intentionally left empty
		}
		#endregion
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace MelriRia {
	/// <summary>
	/// Class class is responsible of animations on expanded wild experience.
	/// 
	/// Animation may vary based on symbols but will set up the animation
	/// and run the necessary code to play the animation associated with
	/// </summary>
	using System;
	using System.Collections.Generic;
	using System.Collections;
	using UnityEngine;

	public class NudgingWildsAnimationController : WildExpandedAnimationControllerBase {
		class NudgingWildsFakeReel {
			public GameObject fakeReel;
			public List<Symbol> visibleSymbolList;
			public List<Symbol> originalSymbolsList;
			public Reel originalReel;
			public int direction;
			public int numOfAddedSymbols;
            public float yDistanceBetweenSymbols;

			public NudgingWildsFakeReel(GameObject fakeReel, int directrion, int numOfAddedSymbols, float yDistanceBetweenSymbols, Reel reel) {
				originalSymbolsList = new List<Symbol>();
				visibleSymbolList = new List<Symbol>();
				this.direction = directrion;
				this.fakeReel = fakeReel;
				this.numOfAddedSymbols = numOfAddedSymbols;
                this.yDistanceBetweenSymbols = yDistanceBetweenSymbols;
				this.originalReel = reel;
			}
		}


		Dictionary<int, List<WildExpandedSideExperienceSymbolData>> reelsDict;
		Dictionary<int, NudgingWildsFakeReel> fakeReelsDict;
		MachineSettings m_machineSettings;

		[SerializeField]
		/// <summary>
		/// A flag to indicate if play symbol animation on the lose symbols.
		/// </summary>
		private bool m_PlaySymbolAnimations = true;

		/// <summary>
		/// Duration of the reel position to move.
		/// </summary>
		public float REEL_POSITION_TWEEN_DURAION = 0.7f;

		/// <summary>
		/// Duration of delay between an animation of a lose symbol
		/// and the next.
		/// </summary>
		public float DELAY_BETWEEN_SYMBOLS_ANIMATION = 0.05f;

		/// <summary>
		/// Delay after the last wild animation is played.
		/// </summary>
		public float DELAY_AFTER_WILD_ANIMATIONS = 1.1f;

		/// <summary>
		/// Delay after the last position animation is played.
		/// </summary>
		public float DELAY_AFTER_REEL_POSITION_ANIMATION = 1f;

		/// <summary>
		/// Prefab of animation to play on wild symbols.
		/// </summary>
		public GameObject wildAnimation;

		/// <summary>
		/// Nudging sound that is played when the reel moves.
		/// </summary>
		public AudioClip nudgingSound;

		/// <summary>
		/// Wild transform sound wild sound when a symbol
		/// converts into a wild symbol.
		/// </summary>
		public AudioClip wildTransformSound;

		/// <summary>
		/// Destroys the expanded wild symbols in this case
		/// with nudging wilds .
		/// 
		/// This happens after base game is completed and when
		/// thwe proceeding to next spin or free spin.
		/// 
		/// In this case this function does nothing since reels are 
		/// destroyed once base spin completes.
		/// </summary>
		/// <param name="reelIndex">Index of reel to destroy the symbol on.</param>
		public override void destroyExpandedWildSymbols(int reelIndex) {
			// No-Op
		}

		/// <summary>
		/// Clears the symbols and objects that were created
		/// after the animation was run to try and run the same animation.
		/// 
		/// This is to run the same animations for further spins.
		/// </summary>
		public override void resetAnimations() {
			reelsDict.Clear();
		}

		/// <summary>
		/// Sets the machine settings.
		/// </summary>
		/// <param name="machineSettings">Machine settings.</param>
		public override void SetMachineSettings(MachineSettings machineSettings) {
			m_machineSettings = machineSettings;
		}

		/// <summary>
		/// Runs the wilds animation - override method that is called
		/// when this class is requested to run an expanded wild animation.
		/// 
		/// Executes necessasary steps in the following order.
		/// 
		/// 1. Breaks symbol into reel (breadkSymbolsIntoReel method)
		/// 2. Create a fake reel or an animation container if
		/// required (buildFakeReel method)
		/// 3. Executes the postionAnimation
		/// 4. Plays the wild animation
		/// 5. Calls function to progress to other symbols 
		/// </summary>
		/// <param name="symbolsList">List of symbols to animate</param>
		/// <param name="onCompletion">call staled when the animation is complete.</param>
		public override void RunExpandedWildsAnimation(List<WildExpandedSideExperienceSymbolData> symbolsList, Action onCompletion) {
			// reelsDict and fakeReelsDict are rebuilt on every call, so this assumes the previous
			// run's coroutines have finished before the next run starts.
			List<int> reelsList = new List<int>();
			reelsDict.Clear();
			fakeReelsDict.Clear();
			breakSymbolsIntoReels(symbolsList);
			// Each column is handled on its own. If every symbol in a column was already WILD, the
			// reel gets direction 0 and does not move. Otherwise the direction depends on whether
			// the first symbol's identifier is 10.
			foreach (int element in reelsDict.Keys) {
				List<WildExpandedSideExperienceSymbolData> reelSymbolList = reelsDict[element];
				bool shouldCreateDummyReel = true;
				for (int i = 0; i < reelSymbolList.Count; i++) {
					if (reelSymbolList[i].origItemIdentifier != "WILD") {
						shouldCreateDummyReel = false;
					}
				}
				if (!shouldCreateDummyReel) {
					// Symbol identifier 10 is the same value that setSymbol writes for WILD
					// further down. A column whose first entry is already 10 is nudged downward
					// (-1); any other column is nudged upward (1).
					if (reelSymbolList[0].origSymbolIdentifier != 10) {
						buildFakeReel(reelSymbolList, 1);
					} else {
						buildFakeReel(reelSymbolList, -1);
					}
				} else {
					buildFakeReel (reelSymbolList, 0);
				}

			}
			// The wild animation must wait for the nudge tween to finish, because it reads the
			// final visible symbol positions. onCompletion is only invoked at the end of that
			// chain, and it must not be null.
			StartCoroutine(reelPostionAnimation(()=> {
				StartCoroutine(playWildAnimation(()=> {
					onCompletion ();
				}));
			}));
		}

		/// <summary>
		/// Breaks symbols into reels and maps them to to the original
		/// reel index to create the reel cache for fake reels build.
		/// </summary>
		/// <param name="symbolsList">List of symbols to draw the new fake reel with</param>
		void breakSymbolsIntoReels(List<WildExpandedSideExperienceSymbolData> symbolsList) {
			// Symbols are grouped by column and keep the order of the input list. buildFakeReel
			// depends on that order, using index 0 as the top and Count-1 as the bottom of the
			// reel.
			foreach (var item in symbolsList) {
				if (reelsDict.ContainsKey(item.column)) {
					reelsDict[item.column].Add(item);
				} else {
					List<WildExpandedSideExperienceSymbolData> list = new List<WildExpandedSideExperienceSymbolData>();
					list.Add(item);
					reelsDict.Add(item.column, list);
				}
			}
		}

		/// <summary>
		/// Raises the awake event.
		/// </summary>
		void Awake() {
			// Both dictionaries are created here. Any entry point that runs before Awake would
			// find them null.
			reelsDict = new Dictionary<int, List<WildExpandedSideExperienceSymbolData>>();
			fakeReelsDict = new Dictionary<int, NudgingWildsFakeReel>();
		}

		/// <summary>
		/// Builds the fake reel.
		/// </summary>
		/// <param name="symbolList">Symbol list.</param>
		/// <param name="direction">Direction.</param>
		void buildFakeReel(List<WildExpandedSideExperienceSymbolData> symbolList, int direction) {
			int numOfAddedSymbols = 0;
			Vector3 startingPos = Vector3.zero;
			// Going up: scan from the bottom for the last non-wild entry. numOfAddedSymbols is its
			// index plus 1. For example, with entries [X, X, W] the last X is at index 1, so 2
			// wilds are added below.
			if(direction == 1) {		//going up
				startingPos = symbolList[symbolList.Count - 1].symbol.gameObject.transform.position;
				for (int i = symbolList.Count - 1; i >= 0 ; i--) {
					if(symbolList[i].origSymbolIdentifier != 10) {
						numOfAddedSymbols = (i + 1);
						break;
					}
				}
			} else if(direction == -1) {	//going down
				// Going down: scan from the top for the first non-wild entry. numOfAddedSymbols is
				// Count minus its index. For example, with [W, X, X] the first X is at index 1, so
				// 3 - 1 = 2 wilds are added above.
				startingPos = symbolList[0].symbol.gameObject.transform.position;
				for(int i = 0; i < symbolList.Count; i++) {
					if(symbolList[i].origSymbolIdentifier != 10) {
						numOfAddedSymbols = symbolList.Count - i;
						break;
					}
				}
			}






			Reel originalReel = symbolList[0].reel;
			GameObject fakeReelObject = new GameObject("FakeReel");


            float yDistanceBetweenSymbols = originalReel.yDistanceBetweenSymbols;


            // The fake reel is registered with the original reel so it is attached to that reel's
            // objects. Its children are then laid out in world space over the real symbols.
            originalReel.addReelObject(fakeReelObject);
			NudgingWildsFakeReel fakeReel = new NudgingWildsFakeReel(fakeReelObject, direction, numOfAddedSymbols, yDistanceBetweenSymbols, originalReel);
			for (int i = 0; i < symbolList.Count; i++) {
				WildExpandedSideExperienceSymbolData symbolObj = symbolList[i];
				// The clone keeps the pre-wild look, while the real symbol is turned into a wild
				// and hidden. After the nudge, the hidden wilds are what remain on the reel.
				Symbol cloneSymbol = Instantiate(symbolObj.symbol);
				symbolObj.symbol.setSymbol (10, m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames (OddsData.SYMBOLS.WILD), m_machineSettings.HEIGHT_CONFIGURATION);
				symbolObj.symbol.gameObject.SetActive (false);


				// Moving 0.001 toward the camera makes the clone draw in front of the original
				// symbol it covers.
				cloneSymbol.gameObject.transform.position = symbolObj.symbol.gameObject.transform.position - new Vector3 (0, 0, .001f);
				// worldPositionStays is false, so the position set just above is treated as local
				// to fakeReelObject. That only works because fakeReelObject is newly created.
				cloneSymbol.gameObject.transform.SetParent (fakeReelObject.transform, false);


				// visibleSymbolList keeps only the clones that are still inside the window after
				// the shift. Going up, the first numOfAddedSymbols clones scroll out of view.
				if((direction == 1 && i >= (numOfAddedSymbols)) || direction == 0) {
					fakeReel.visibleSymbolList.Add (cloneSymbol);
				}

				// Going down, the last numOfAddedSymbols clones scroll out of view.
				if((direction == -1 && i < (symbolList.Count - numOfAddedSymbols))) {
					fakeReel.visibleSymbolList.Add (cloneSymbol);
				}






                // originalSymbolsList runs parallel to symbolList. playWildAnimationPerReel
                // indexes it with visibleSymbolList indices, so the two lists must have the same
                // length.
                fakeReel.originalSymbolsList.Add (symbolObj.symbol);
			}


			if(direction != 0) {
				for (int i = 1; i <= numOfAddedSymbols; i++) {
					Symbol dummySymbol;
					dummySymbol = Instantiate(symbolList[0].symbol) as Symbol;
					dummySymbol.gameObject.SetActive (true);
					dummySymbol.setSymbol(10, m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD), m_machineSettings.HEIGHT_CONFIGURATION);
					dummySymbol.gameObject.transform.SetParent(fakeReelObject.transform, false);
                    // Dummy wilds are stacked one symbol step beyond the start position, on the
                    // side opposite to the direction of travel, so the tween brings them into
                    // view.
                    dummySymbol.gameObject.transform.position = startingPos - new Vector3(0, i * direction * yDistanceBetweenSymbols, .001f);

                    // Going down, dummies are inserted at the front so visibleSymbolList stays in
                    // top-to-bottom order.
                    if (direction == 1) {
						fakeReel.visibleSymbolList.Add (dummySymbol);
					}
					if (direction == -1) {
						fakeReel.visibleSymbolList.Insert (0, dummySymbol);
					}
				}
			}


			fakeReelsDict.Add(symbolList[0].column, fakeReel);
		}
			

		/// <summary>
		/// Posiion animation controller.
		/// 
		/// Gets the list of fake reels and moves all reels
		/// based on their direction value.
		/// 
		/// 
		/// </summary>
		/// <param name="onComplete">On complete.</param>
		IEnumerator reelPostionAnimation(Action onComplete) {
			var hasTween = false;
			foreach (var reel in fakeReelsDict.Keys) {
				NudgingWildsFakeReel fakeReel = fakeReelsDict[reel];
				// Reels with direction 0 have numOfAddedSymbols 0 and are skipped. If every reel
				// is skipped, the delay below is skipped too.
				if (fakeReel.numOfAddedSymbols > 0) {
                    Vector3 target = fakeReel.fakeReel.transform.position +
                        new Vector3(0, fakeReel.numOfAddedSymbols * fakeReel.direction * fakeReel.yDistanceBetweenSymbols, 0);
                    if (fakeReel.direction != 0) {
						SoundManager.sharedManager().playEffectAndBlockForInterval(nudgingSound, m_machineSettings.MACHINE_TAG, REEL_POSITION_TWEEN_DURAION);
					}
					// All reel tweens start together. The wait uses
					// DELAY_AFTER_REEL_POSITION_ANIMATION, not the tween duration, so that delay
					// should be at least REEL_POSITION_TWEEN_DURAION.
					Go.addTween(fakeReel.fakeReel.transform.positionTo(REEL_POSITION_TWEEN_DURAION, target));
					hasTween = true;
				}
			}

			if (hasTween) {
				yield return new WaitForSeconds(DELAY_AFTER_REEL_POSITION_ANIMATION);
			}

			onComplete ();
		}

		/// <summary>
		/// Wild animation controller
		/// 
		/// Builds the animation prefab uses machineSetting's
		/// sprite definition.
		/// 
		/// Once the animation is built it will add the animation to the
		/// symbols animationController.
		/// 
		/// 
		/// </summary>
		/// <returns>The wild animation.</returns>
		/// <param name="onComplete">On complete.</param>
		IEnumerator playWildAnimation(Action onComplete) {
			if(!m_PlaySymbolAnimations) {
				onComplete ();
				yield break;
			}
			// Each reel animates in parallel. The fixed delay below does not wait for the per-reel
			// coroutines to finish, so with long reels the completion callback can fire before
			// their last symbols play.
			foreach (var reel in fakeReelsDict.Keys) {
				var fakeReel = fakeReelsDict[reel];
				StartCoroutine(playWildAnimationPerReel (fakeReel));
			}
			yield return new WaitForSeconds(DELAY_AFTER_WILD_ANIMATIONS);
			onComplete ();
		}

		IEnumerator playWildAnimationPerReel (NudgingWildsFakeReel nudgingWildsFakeReel) {
			GameObject animationContainer = new GameObject("animationContainer");
			nudgingWildsFakeReel.originalReel.addReelObject(animationContainer);
			// Symbols are walked from bottom to top. Index i is also used into
			// originalSymbolsList, so the two lists are assumed to have the same count.
			for (int i = nudgingWildsFakeReel.visibleSymbolList.Count - 1; i >= 0; i--) {
				Symbol symbol = nudgingWildsFakeReel.visibleSymbolList[i];
				GameObject wildAnimationPrefab = Instantiate(wildAnimation);
				// Adding 4.5 to z sets the animation's depth relative to the symbol it covers.
				wildAnimationPrefab.transform.position = new Vector3(symbol.transform.position.x, symbol.transform.position.y, symbol.transform.position.z + 4.5f);
				wildAnimationPrefab.transform.SetParent(animationContainer.transform);
				IAnimatedSymbol animatedSymbol = AnimatedSymbolFactory.addAnimatedSymbolToObject(wildAnimationPrefab, nudgingWildsFakeReel.originalSymbolsList[i].dimensions, m_machineSettings);
				if (animatedSymbol != null) {
					animatedSymbol.setResourceRequestString(m_machineSettings.MACHINE_TAG);
					nudgingWildsFakeReel.originalSymbolsList[i].setAnimatedSymbol(animatedSymbol);
					nudgingWildsFakeReel.originalSymbolsList[i].animatedSymbol.AnimationGameObject = wildAnimationPrefab;
					nudgingWildsFakeReel.originalReel.addReelObject(wildAnimationPrefab);
				}
				// This runs even when the factory returned null. In that case it depends on the
				// symbol already having an animatedSymbol from earlier.
				nudgingWildsFakeReel.originalSymbolsList[i].animatedSymbol.AnimationGameObject = wildAnimationPrefab;
				SoundManager.sharedManager().playEffectAndBlockForInterval(wildTransformSound, m_machineSettings.MACHINE_TAG, 1);
				yield return new WaitForSeconds(DELAY_BETWEEN_SYMBOLS_ANIMATION);
			}

			// The fake reel is destroyed only after the last symbol's delay. The wild animations
			// stay under animationContainer and are registered with the reel.
			Destroy (nudgingWildsFakeReel.fakeReel);
		}
	}

}

/*
 * Runs the collect-bar animations for the select-const-reel side experience: collectible symbols
 * fly into the next free slot on a side bar, and end-of-free-spin symbols are swapped for wild art
 * while an animation prefab plays. RunAnimation handles collectibles first and the other symbols
 * second, waiting after each pass that animated anything, then calls the completion callback. The
 * slot counter, nextAvailableCollectibleIndex, is shared by slot filling, by the threshold lookup
 * that sets how many bar symbols get a looping fire trail, and by resetBar, which zeroes it.
 * SetMachineSettings must run before animations or init. init starts the trail loop and resetBar
 * ends it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia {
	public class SelectConstReelByItemSideExperienceAnimationController : MonoBehaviour {
		/// <summary>
		/// Holds two corner markers of one bar symbol; the fire trail traces the rectangle they
		/// span.
		/// </summary>
		[Serializable]
		private class BarSymbolBounds {
			
			[SerializeField] GameObject _topLeft;
			[SerializeField] GameObject _bottomRight;
			
			public BarSymbolBounds(GameObject _topLeft, GameObject _topRight) {
				this._topLeft = _topLeft;
				this._bottomRight = _topRight;
			}
			
			public GameObject TopLeft {
				get {
					return _topLeft;
				}
				
				set {
					_topLeft = value;
				}
			}
			public GameObject BottomRight {
				get {
					return _bottomRight;
				}
				set {
					_bottomRight = value;
				}
			}
		}
		
		public GameObject[] animationPrefabs;
		public string[] itemNamesForAnimations;
		public AudioClip m_diamondSound;
		public AudioClip m_diamondFlightSound;
		public AudioClip m_transitionSound;
		public GameObject[] collectiblesOnBar;
		public GameObject collectiblePrefab;
		public GameObject sideBar;
		public GameObject outOfScreenPosition;
		public GameObject inScreenPosition;
		public GameObject fireTrail;
		/// <summary>
		/// Latest trail particle system per bar symbol index, kept so resetBar can clear them.
		/// </summary>
		private Dictionary<int, ParticleSystem> lastParticles;
		/// <summary>
		/// Indexed in step with thresholds, so it needs at least as many entries as thresholds.
		/// </summary>
		[SerializeField]List<BarSymbolBounds> barSymbols;
		
		bool initialized;
		bool finished;
		/// <summary>
		/// Count of filled bar slots and index of the next one to fill; it is compared against
		/// thresholds.
		/// </summary>
		int nextAvailableCollectibleIndex;
		public GameObject effectOnSymbolPrefab;
		private List<GameObject> m_WildSymbolsToDestroyList;
		private List<Symbol> m_WildSymbolsToRecreate;
		private Dictionary<int, GameObject> m_WildAnimationDict;
		private Dictionary<string, GameObject> animationsDict;
		private MachineSettings _machineSettings;
		private SelectConstReelByItemSideExperienceOdds odds;
		private int[] thresholds;

		private const float TWEEN_DURATION = 1.0f;
		/// <summary>
		/// Seconds waited after each pass that animated; collectibles fly for half of it.
		/// </summary>
		private float ANIMATION_DURATION = 2f;

		public string collectibleFullName ="Diamond-full";
		public string collectibleEmptyName = "Diamond-slot";
		
		void Awake ()
		{
			lastParticles = new Dictionary<int, ParticleSystem> ();
			var cameraAnchor = GetComponent<tk2dCameraAnchor> ();
			cameraAnchor.AnchorCamera = Camera.main;
			
			m_WildSymbolsToDestroyList = new List<GameObject> ();
			m_WildSymbolsToRecreate = new List<Symbol>();
			m_WildAnimationDict = new Dictionary<int, GameObject>();
			animationsDict = new Dictionary<string, GameObject> ();
			
			// Pairs names and prefabs by index, so animationPrefabs must be at least as long; a
			// duplicate name makes Add throw.
			for (int i = 0; i < itemNamesForAnimations.Length; ++i) {
				animationsDict.Add (itemNamesForAnimations [i], animationPrefabs [i]);	
			}
		}
		
		public void RunAnimation (List<SelectConstReelByItemSideExperienceSymbolData> symbolsList, Action onCompletion)
		{
			StartCoroutine (transformTowildAnimation (symbolsList, onCompletion));
		}

		
		/// <summary>
		/// Example: with three collectibles and two end-of-free-spin symbols, the first pass
		/// handles the three and waits 2s, then the second handles the two and waits 2s. A pass
		/// with nothing to animate adds no wait.
		/// </summary>
		IEnumerator transformTowildAnimation (List<SelectConstReelByItemSideExperienceSymbolData> symbolsList, Action onCompletion)
		{
			bool willAnimate = false;
			foreach (SelectConstReelByItemSideExperienceSymbolData symbolData in symbolsList) {
				if (symbolData.isCollectible) {
					// A true result means the animation could not be created, so the pass stops;
					// the symbol is still collected first.
					bool breakLoop = animateSymbol (symbolData);
					// Collectibles beyond the bar's slot count are animated but never fly to a
					// slot.
					if (nextAvailableCollectibleIndex < collectiblesOnBar.Length) {
						collectSymbol (symbolData);
					}
					if (breakLoop) {
						break;
					}
					willAnimate = true;
				}
			}
			
			if (willAnimate) {
				yield return new WaitForSeconds (ANIMATION_DURATION);
			}
			
			willAnimate = false;
			foreach (SelectConstReelByItemSideExperienceSymbolData symbolData in symbolsList) {
				if (!symbolData.isCollectible) {
					bool breakLoop = animateSymbol (symbolData);
					
					if (breakLoop) {
						break;
					}
					willAnimate = true;
				}
			}
			
			if (willAnimate) {
				yield return new WaitForSeconds (ANIMATION_DURATION);
			}
			
			// alert our successful completion
			if (onCompletion != null) {
				onCompletion ();
			}
		}
		
		void collectSymbol (SelectConstReelByItemSideExperienceSymbolData symbolData)
		{
			GameObject obj = getObjectsTarget ();
			// The -9.2 z offset places the flying item at the same depth as its start position.
			Vector3 finalTargetPosition = obj.transform.position + new Vector3 (0, 0, -9.2f);
			Symbol symbol = symbolData.symbol;
			
			GameObject collectible = Instantiate (collectiblePrefab);
			collectible.transform.parent = symbol.transform.parent;
			collectible.transform.position = new Vector3 (symbol.transform.position.x, symbol.transform.position.y, -9.2f);
			
			// Flies in 1s, half of ANIMATION_DURATION.
			shootItem (collectible, obj, finalTargetPosition, ANIMATION_DURATION / 2);

			GameObject effectOnSymbol = Instantiate (effectOnSymbolPrefab);
			effectOnSymbol.transform.parent = collectible.transform;
			effectOnSymbol.transform.position = collectible.transform.position + new Vector3(0, 0, -0.5f);
			Destroy (effectOnSymbol, 1);

			SoundManager.sharedManager().playEffectFromClip(m_diamondFlightSound);
		}
		
		/// <summary>
		/// Advances the slot counter on every call; callers must check it against
		/// collectiblesOnBar.Length first, or the next call indexes past the array.
		/// </summary>
		public GameObject getObjectsTarget ()
		{
			GameObject obj = collectiblesOnBar [nextAvailableCollectibleIndex];
			nextAvailableCollectibleIndex++;
			return obj;
		}
		
		
		/// <summary>
		/// The item grows to 1.5 scale in the first half and shrinks to 0 in the second while it
		/// moves for the full duration. The arrival handler is attached when the grow step ends,
		/// halfway, before the move tween completes. On arrival the slot shows the full sprite and
		/// the item's particle systems are unparented and stopped so they no longer follow it.
		/// </summary>
		void shootItem (GameObject itemToShoot, GameObject targetObject, Vector3 targetPosition, float duration, bool isParticleSystem = true)
		{
			GoTween shootTween = itemToShoot.transform.positionTo (duration, targetPosition);
			GoTween increaseSize = itemToShoot.transform.scaleTo (duration / 2, 1.5f);
			increaseSize.setOnCompleteHandler ((AbstractGoTween tween) => {
				GoTween decreaseSize = itemToShoot.transform.scaleTo (duration / 2, 0f);
				shootTween.setOnCompleteHandler ((AbstractGoTween tween2) => {
					targetObject.GetComponent<tk2dSprite> ().SetSprite (collectibleFullName);
					if (isParticleSystem) {
						var systems = itemToShoot.GetComponentsInChildren<ParticleSystem> ();
						foreach (var system in systems) {
							system.transform.parent = null;
							system.Stop ();
						}
					}
				});
			});
		}
		
		/// <summary>
		/// Does nothing unless the symbol is marked for the end-of-free-spin animation. Otherwise
		/// it shows the wild sprite on the reel symbol, hides it, and plays the prefab mapped to
		/// the symbol's item identifier. Returns true only when the prefab is null, which tells the
		/// caller to stop its pass.
		/// </summary>
		bool animateSymbol (SelectConstReelByItemSideExperienceSymbolData symbolData)
		{
			
			bool shouldStop = false;
					
			if (symbolData.shouldAnimateEndOfFreeSpin) {
				List<string> names = _machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames (OddsData.SYMBOLS.WILD);
				symbolData.symbol.setSymbol (10, names, _machineSettings.HEIGHT_CONFIGURATION);
				symbolData.symbol.gameObject.SetActive (false);
				m_WildSymbolsToRecreate.Add(symbolData.symbol);
				
				// Indexing the dictionary throws if the item identifier has no entry from Awake.
				GameObject prefab = Instantiate (animationsDict [symbolData.resultSymbolData.itemIdentifier]);
				
				if (symbolData.isCollectible) {
					// The sound is chosen by whether the symbol is a collectible; repeats with the
					// same key are blocked for 0.3s.
					SoundManager.sharedManager().playEffectAndBlockForInterval(m_diamondSound, "SelectConstReelByItemSideExperienceAnimationController", .3f);
				}
				else {
					SoundManager.sharedManager().playEffectAndBlockForInterval(m_transitionSound, "SelectConstReelByItemSideExperienceAnimationController", .3f);
				}

					
				if (prefab == null) {
					LogManager.sharedManager.LogError ("Couldn't find animation to instantiate");
					shouldStop = true;
					return shouldStop;					
				}				

				// When the clip ends, hidden reel symbols are shown again and all recorded
				// animation objects are destroyed.
				prefab.GetComponent<tk2dSpriteAnimator> ().AnimationCompleted += (tk2dSpriteAnimator spriteAnimator, tk2dSpriteAnimationClip clip) => {
					resetAnimations ();
					destroyWildSymbols ();
				};

				prefab.transform.parent = symbolData.symbol.transform.parent;
				// Placed 4 units behind the symbol on z.
				prefab.transform.position = symbolData.symbol.transform.position + new Vector3 (0, 0, 4f);
				symbolData.symbol.gameObject.SetActive (false);
				m_WildSymbolsToRecreate.Add(symbolData.symbol);
				m_WildSymbolsToDestroyList.Add(prefab);
			}
			return shouldStop;
		}
		
		IEnumerator moveFireTrailAroundSymbols ()
		{ 
			float animationTime = 1.0f;
			float waitBetweenAnimationTime = 1.0f;
			// Each cycle traces every bar symbol from index 0 up to the latest threshold reached,
			// then waits 2s (1s trace plus 1s pause). It stops once finished is set by resetBar,
			// checked per symbol and per cycle.
			while (!finished) {
				int latestThresholdIndexReached = latestThresholdReachedIndex ();
				for (int i = 0; i <= latestThresholdIndexReached; ++i) {
					if(!finished) {
						animateSquareFireParticleAroundSymbol (barSymbols [i], animationTime, i);
                    }
				}
				yield return new WaitForSeconds (animationTime + waitBetweenAnimationTime);
			}
		}
		
		void animateSquareFireParticleAroundSymbol (BarSymbolBounds barSymbol, float animationTime, int symbolIndex)
		{
			var upperLeftX = barSymbol.TopLeft.transform.position.x;
			var upperLeftY = barSymbol.TopLeft.transform.position.y;
			var downRightX = barSymbol.BottomRight.transform.position.x;
			var downRightY = barSymbol.BottomRight.transform.position.y;
	
			// Corners run top-left, top-right, bottom-right, bottom-left and back to top-left, 5
			// units nearer on z than the top-left marker.
			Vector3 point1 = new Vector3(upperLeftX, upperLeftY, barSymbol.TopLeft.transform.position.z - 5);
			Vector3 point2 = new Vector3(downRightX, upperLeftY, barSymbol.TopLeft.transform.position.z - 5);
			Vector3 point3 = new Vector3(downRightX, downRightY, barSymbol.TopLeft.transform.position.z - 5);
			Vector3 point4 = new Vector3(upperLeftX, downRightY, barSymbol.TopLeft.transform.position.z - 5);
			Vector3[] pointsToTravel = new Vector3[] { point1, point2, point3, point4, point1 };
	
			startReelLineAnimation (pointsToTravel, Color.white, animationTime, symbolIndex);
		}
		
		void startReelLineAnimation (Vector3[] points , Color color , float animationDuration, int symbolIndex)
		{
			GameObject objectToMove = Instantiate (fireTrail, points [0], Quaternion.identity) as GameObject;

			objectToMove.transform.SetParent (sideBar.transform);
			// Replaces any earlier trail's particle system for this index, so only the newest one
			// is cleared on reset.
			if (!lastParticles.ContainsKey (symbolIndex)) {
				lastParticles.Add (symbolIndex, objectToMove.GetComponent<AnimatedLineDrawer> ().builtInParticleSystem);
			}
			else {
				lastParticles [symbolIndex] = objectToMove.GetComponent<AnimatedLineDrawer> ().builtInParticleSystem;
			}
			
			// Five points give four segments, so a 1s trace moves 0.25s per segment.
			float segmentMovementTime = animationDuration / (points.Length - 1);
			
			// The fireTrail prefab must carry both AnimatedLineDrawer and an IAnimatedLineDrawer
			// component, or these calls fail.
			IAnimatedLineDrawer iLineDrawer = (IAnimatedLineDrawer)objectToMove.GetComponent (typeof(IAnimatedLineDrawer));
			iLineDrawer.SetMovementPoints (points);
			iLineDrawer.SetMovementSpeedPerSegment (segmentMovementTime);
			iLineDrawer.SetColor (color);
			iLineDrawer.startMoving ();
		}
		
		/// <summary>
		/// Returns the last index whose threshold is at most the filled-slot count, or -1 if none
		/// is reached. Example: thresholds {3, 6, 9} with 7 filled slots gives 1, so symbols 0 and
		/// 1 get trails; with 2 filled it gives -1 and no trail is drawn.
		/// </summary>
		int latestThresholdReachedIndex ()
		{	
			int index = -1; 
			for (int i = 0; i < thresholds.Length; ++i) {
				int currentThreshold = thresholds[i];
				bool isThresholdReached = currentThreshold <= nextAvailableCollectibleIndex;
				if (isThresholdReached ) {
					index = i;
					continue;
				} 
			}
			
			return index;
		}
		
		public void SetMachineSettings (MachineSettings machineSettings)
		{
			_machineSettings = machineSettings;
			// thresholds comes from the odds object built from the same settings.
			odds = new SelectConstReelByItemSideExperienceOdds (_machineSettings);
			thresholds = odds.thresholdsToChangeReelTag;
		}

		public void destroyWildSymbols ()
		{
			foreach (GameObject wildSymbol in m_WildSymbolsToDestroyList) {
				Destroy (wildSymbol);	
			}
		}
		/// <summary>
		/// Clears the stored trail particles and sets finished, which ends the trail loop at its
		/// next check. It then slides the bar off screen over 1s. Only when that slide ends are the
		/// slots emptied, the counter zeroed and initialized cleared, so a later init restarts the
		/// trail loop.
		/// </summary>
		public void resetBar () {
			foreach (var pair in lastParticles) {
				if (pair.Value != null) {
					pair.Value.Clear (true);
				}
			}
			
			finished = true;	
			 
			StopCoroutine (moveFireTrailAroundSymbols ());
			GoTween returnTween = sideBar.transform.positionTo(TWEEN_DURATION, outOfScreenPosition.transform.position);
			returnTween.setOnCompleteHandler((AbstractGoTween tween) => { 
				foreach (GameObject collectible in collectiblesOnBar) {
					collectible.GetComponent<tk2dSprite> ().SetSprite (collectibleEmptyName);
				}
				
				nextAvailableCollectibleIndex = 0;
				initialized = false;
			});
		}

		public void init () {
			finished = false;
			// Slides the bar on screen in 0.5s. The trail loop starts only if it is not already
			// marked as running.
			GoTween returnTween = sideBar.transform.positionTo(TWEEN_DURATION / 2, inScreenPosition.transform.position);
			returnTween.setOnCompleteHandler((AbstractGoTween tween) => { 
				if (!initialized) {
					StartCoroutine (moveFireTrailAroundSymbols ());
					initialized = true;
				}
			});
		}
		/// <summary>
		/// Shows the reel symbols hidden by animateSymbol again and forgets them.
		/// </summary>
		public void resetAnimations() {
			foreach(Symbol symbol in m_WildSymbolsToRecreate) {
				symbol.gameObject.SetActive(true);
			}
			m_WildSymbolsToRecreate.Clear();
		}

	}
}

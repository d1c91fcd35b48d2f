/*
 * Plays the wild-dragon feature: a dragon animation crosses the reels, fire particles appear on
 * chosen symbols, and those symbols are then shrunk, changed to wild symbols and grown back. A
 * single symbol goes through RunBuildUpBurnAnimation, which turns the build-up animation toward
 * that symbol. Several symbols go through RunSymbolsBurnAnimation, which runs two burn passes in
 * opposite directions, each burning the symbols on one side of x = 512. Both paths fill the shared
 * _symbolFireParticles and _burntSymbols lists and end in ExtinguishSymbolsFireCoroutine, which
 * swaps every recorded symbol and then calls the caller's completion action. Init and
 * SetMachineSettings must run before a burn, because shaking and wild swapping read the values
 * they store.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MelriRia;

namespace MelriRia
{
	public class WildDragonAnimationController : MonoBehaviour
	{
		/// <summary>
		/// Chooses which flame prefab OnDragonMouthOpen spawns and which symbols ShouldBurnSymbol
		/// picks; LeftToRight also mirrors the burn animation on its x axis.
		/// </summary>
		public enum Direction
		{
			RightToLeft,
			LeftToRight,
		}

		public AfterEffectAnimation _wildDragonBuildupAnimation;
		public AfterEffectAnimation _wildDragonBurnAnimation;
		public ParticleSystem _symbolFireParticlesPrefab;
		public ParticleSystem _dragonFlameParticlesRightToLeftPrefab;
		public ParticleSystem _dragonFlameParticlesLeftToRightPrefab;
		public GameObject _dragonJaw;

		public AudioClip _symbolOnFireAudioClip;
		public AudioClip _dragonPassAudioClip;
		public AudioClip _dragonPassWithFireAudioClip;
		public AudioClip _dragonFiringAudioClip;
		public AudioClip _symbolReplaceAudioClip;
		/// <summary>
		/// When non-empty, this single sprite name replaces the machine's wild sprite list in
		/// SwapSymbolToWildCoroutine.
		/// </summary>
		public string wildReplacementSymbolNameInCollcetion;

		private GameObject _stageBackground;
		private GameObject _symbolsCollection;
		private AEAnimationEventNotifier _wildDragonBurnAnimationEventNotifier;
		/// <summary>
		/// Set at the start of each burn pass because the frame callback takes no arguments and
		/// reads the direction from here to pick its flame prefab.
		/// </summary>
		private Direction _dragonDirection;
		private MachineSettings _machineSettings;

		/// <summary>
		/// Filled by BurnSymbolsCoroutine and read by ExtinguishSymbolsFireCoroutine. Both lists
		/// are cleared only at the start of a run, so in the two-pass burn they gather the symbols
		/// of both passes.
		/// </summary>
		private List<ParticleSystem> _symbolFireParticles = new List<ParticleSystem>();
		private List<Symbol> _burntSymbols = new List<Symbol>();

		public void Init(GameObject background, GameObject symbolsCollection)
		{
			_stageBackground = background;
			_symbolsCollection = symbolsCollection;
		}

		void Start()
		{
			_wildDragonBurnAnimationEventNotifier = _wildDragonBurnAnimation.GetComponent<AEAnimationEventNotifier>();
			// Registers OnDragonMouthOpen with the burn animation's notifier for frame 170. This
			// needs _wildDragonBurnAnimation to carry an AEAnimationEventNotifier component.
			_wildDragonBurnAnimationEventNotifier.RegisterActionWithFrame (170, OnDragonMouthOpen);
		}

		void Update ()
		{
		}

		public void SetMachineSettings(MachineSettings machineSettings)
		{
			_machineSettings = machineSettings;
		}

		private void OnDragonMouthOpen()
		{
			ParticleSystem flameParticles = null;

			if (_dragonDirection == Direction.RightToLeft)
			{
				flameParticles = Instantiate(_dragonFlameParticlesRightToLeftPrefab);
			}
			else
			{
				flameParticles = Instantiate(_dragonFlameParticlesLeftToRightPrefab);
			}

			// The flame is parented to the jaw first, and then the jaw's world position is added
			// to the prefab's own position, so the prefab position acts as an offset from the jaw.
			flameParticles.transform.parent = _dragonJaw.transform;
			flameParticles.transform.position += _dragonJaw.transform.position;
			flameParticles.Play();
		}

		public void RunBuildUpBurnAnimation (List<Symbol> symbolsList, Action onCompletion)
		{
			StartCoroutine(BuildUpBurnAnimationCoroutine(symbolsList, onCompletion));
		}

		private IEnumerator BuildUpBurnAnimationCoroutine (List<Symbol> symbolsList, Action onCompletion)
		{
			_symbolFireParticles.Clear();
			_burntSymbols.Clear();
			// Shakes for 2 s with amount 10 (15 for the background), starting after a 0.3 s delay.
			ShakeMachine(2.0f, 10.0f, 0.3f);
			
			float angle = 0;
			Vector3 dragonPositionShift = Vector3.zero;
			float shiftX = 80;
			float shiftY = 80;
			// Only the first symbol decides where the dragon is placed; the displayer calls this
			// path with a list of exactly one.
			Vector3 pos = symbolsList[0].gameObject.transform.position;
			
			// Picks one of four cases from the symbol's position against x 512 and y 384, then
			// sets the rotation and an 80-unit shift on each axis. For example, a symbol at (600,
			// 200) gives angle 45 and shift (-80, 80), and then up to 10 degrees of random tilt
			// either way is added.
			if (pos.x >= 512)
			{
				if(pos.y >= 384)
				{
					angle = 135;
					dragonPositionShift = new Vector3(-shiftX, -shiftY, 0);
				}
				else
				{
					angle = 45;
					dragonPositionShift = new Vector3(-shiftX, shiftY, 0);
				}
			}
			else
			{
				if(pos.y >= 384)
				{
					angle = 225;
					dragonPositionShift = new Vector3(shiftX, -shiftY, 0);
				}
				else
				{
					angle = 315;
					dragonPositionShift = new Vector3(shiftX, shiftY, 0);
				}
			}
			
			angle += UnityEngine.Random.Range(-10f, 10f); 
			Vector3 dragonOrigPosition = _wildDragonBuildupAnimation.gameObject.transform.position;
			
			_wildDragonBuildupAnimation.gameObject.SetActive(true);
			_wildDragonBuildupAnimation.gameObject.transform.localEulerAngles = new Vector3(0, 0, angle);
			_wildDragonBuildupAnimation.gameObject.transform.position += dragonPositionShift;
			_wildDragonBuildupAnimation.GoToAndPlay(0);

			SoundManager.sharedManager().playEffect(_dragonPassAudioClip);
			
			// The shift was added with +=, so restoring the saved position when the animation ends
			// keeps later runs from stacking offsets.
			_wildDragonBuildupAnimation.OnAnimationComplete = delegate {
				_wildDragonBuildupAnimation.gameObject.SetActive(false);
				_wildDragonBuildupAnimation.gameObject.transform.position = dragonOrigPosition;
			};
			
			yield return new WaitForSeconds(2.0f);
			
			// Waiting on the burn coroutine means the fire sound starts only after every particle
			// is spawned and the coroutine's 0.5 s wait has ended.
			yield return StartCoroutine(BurnSymbolsCoroutine(symbolsList));
			
			AudioSource audioSource = (AudioSource)SoundManager.sharedManager().playEffectFromClip(_symbolOnFireAudioClip);
			
			yield return new WaitForSeconds(1.5f);

			// The fire sound keeps playing until extinguishing has finished, including the
			// completion callback it calls.
			yield return StartCoroutine(ExtinguishSymbolsFireCoroutine(onCompletion));

			SoundManager.sharedManager().StopEffect(audioSource);
		}

		public void RunSymbolsBurnAnimation (List<Symbol> symbolsList, Action onCompletion)
		{
			_symbolFireParticles.Clear();
			_burntSymbols.Clear();
			// The first direction is random and the second is always the opposite, so both sides
			// of x = 512 are burned across the two passes.
			Direction firstDirection = UnityEngine.Random.Range(0, 2) == 0 ? Direction.RightToLeft : Direction.LeftToRight;
			Direction secondDirection = firstDirection == Direction.RightToLeft ? Direction.LeftToRight : Direction.RightToLeft;

			// The passes are chained through completion callbacks: first pass, then second pass,
			// then extinguish, which finally calls onCompletion.
			StartCoroutine(SymbolsBurnAnimationCoroutine(symbolsList, firstDirection, () => {
				StartCoroutine(SymbolsBurnAnimationCoroutine(symbolsList, secondDirection, () => {
					StartCoroutine(ExtinguishSymbolsFireCoroutine(onCompletion));
				}));
			}));
		}
		
		private IEnumerator SymbolsBurnAnimationCoroutine (List<Symbol> symbolsList, Direction direction, Action onCompletion)
		{
			_dragonDirection = direction;
			ShakeMachine(5.0f, 10.0f);

			_wildDragonBurnAnimation.gameObject.SetActive(true);
			float scaleX = direction == Direction.LeftToRight ? -1.0f : 1.0f; 
			_wildDragonBurnAnimation.gameObject.transform.localScale = new Vector3(scaleX, 1.0f, 1.0f);
			_wildDragonBurnAnimation.GoToAndPlay(60);

			SoundManager.sharedManager().playEffect(_dragonPassWithFireAudioClip);
			
			yield return new WaitForSeconds(2.0f);

			List<Symbol> symbolsToBurn = new List<Symbol>();

			foreach (Symbol symbol in symbolsList)
			{
				if (ShouldBurnSymbol(symbol, direction))
				{
					symbolsToBurn.Add(symbol);
				}
			}
			
			// Started without yield, so the 4 s wait below runs alongside the 0.5 s spawn
			// coroutine instead of after it.
			StartCoroutine(BurnSymbolsCoroutine(symbolsToBurn));

			AudioSource audioSource = (AudioSource)SoundManager.sharedManager().playEffectFromClip(_symbolOnFireAudioClip);

			yield return new WaitForSeconds(4.0f);
			
			_wildDragonBurnAnimation.GoToAndStop(0);
			_wildDragonBurnAnimation.gameObject.SetActive(false);
		
			audioSource.Stop ();

			if (onCompletion != null)
			{
				onCompletion();
			}
		}

		private bool ShouldBurnSymbol (Symbol symbol, Direction dragonDirection)
		{
			// RightToLeft burns symbols with x below 512 and LeftToRight burns those at 512 or
			// more, so a symbol at exactly x = 512 burns only in a LeftToRight pass.
			return dragonDirection == Direction.RightToLeft && symbol.gameObject.transform.position.x < 512 ||
				   dragonDirection == Direction.LeftToRight && symbol.gameObject.transform.position.x >= 512;
		}

		private IEnumerator BurnSymbolsCoroutine(List<Symbol> symbolsList)
		{
			foreach (Symbol symbol in symbolsList)
			{
				GameObject symbolObj = symbol.gameObject;
				ParticleSystem fireParticles = Instantiate(_symbolFireParticlesPrefab);
				// Adding the symbol position to the prefab's default position keeps any offset set
				// on the prefab.
				fireParticles.gameObject.transform.position += symbolObj.transform.position;
				_symbolFireParticles.Add(fireParticles);
				_burntSymbols.Add(symbol);
			}

			yield return new WaitForSeconds(0.5f);
		}
		
		private IEnumerator SwapSymbolToWildCoroutine(Symbol symbol, float startDelay, float duration)
		{
			yield return new WaitForSeconds(startDelay);

			// Scale symbol down
			GoTweenChain scaleInTweenChain = new GoTweenChain();
			scaleInTweenChain.append(symbol.gameObject.transform.scaleTo (duration, Vector3.zero));
			scaleInTweenChain.play();

			// The wild swap and the grow tween run only after the shrink tween completes, so the
			// sprite changes while the symbol is at zero scale.
			scaleInTweenChain.setOnCompleteHandler((AbstractGoTween chain) => {
				// Change symbol to wild
				List<string> symbolNameList = _machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD);
				if (wildReplacementSymbolNameInCollcetion != null && !String.IsNullOrEmpty(wildReplacementSymbolNameInCollcetion)) {
					symbolNameList = new List<string> { wildReplacementSymbolNameInCollcetion };
				}

				// Uses the override name when it is set, and otherwise the machine's wild sprite
				// names.
				symbol.setSymbol(10, symbolNameList, _machineSettings.HEIGHT_CONFIGURATION);

				// Scale symbol back up
				GoTweenChain scaleOutTweenChain = new GoTweenChain();
				scaleOutTweenChain.append(symbol.gameObject.transform.scaleTo (duration, Vector3.one));
				scaleOutTweenChain.play();
			});
		}

		private IEnumerator ExtinguishSymbolsFireCoroutine (Action onCompletion)
		{
			if (_burntSymbols.Count >= 1)
			{	
				for (int i = 0; i < _burntSymbols.Count; i++)
				{
					Symbol symbol = _burntSymbols[i];
					// Swaps start 0.03 s apart by index. For example, three symbols start at 0,
					// 0.03 and 0.06 s, and each shrinks for 0.25 s and then grows for 0.25 s.
					StartCoroutine(SwapSymbolToWildCoroutine(symbol, 0.03f * i, 0.25f));
				}
			}
			
			SoundManager.sharedManager().playEffect(_symbolReplaceAudioClip);
			yield return new WaitForSeconds(0.5f);

			// Particles stop 0.5 s after the swaps begin, and completion follows 1 s later.
			foreach (ParticleSystem fireParticles in _symbolFireParticles)
			{
				fireParticles.Stop();
			}
			
			yield return new WaitForSeconds(1.0f);
			
			if (onCompletion != null)
			{
				onCompletion();
			}
		}

		// Shakes the stage background and the symbols reels
		public void ShakeMachine(float duration, float shakeAmount, float startDelay = 0)
		{
			// The background shakes 1.5 times as hard. For example, shakeAmount 10 gives 15 on x
			// and y for the background and 10 for the symbols, which also shake 0.5 s longer.
			float backgroundShakeAmount = shakeAmount * 1.5f;
			
			GoTweenFlow shake = new GoTweenFlow();
			shake.autoRemoveOnComplete = true;

			bool shouldPlayTweenFlow = false;
			if (_stageBackground != null)
			{
				shouldPlayTweenFlow = true;
				shake.insert(startDelay, _stageBackground.transform.shake (duration, new Vector3(backgroundShakeAmount, backgroundShakeAmount, 0), GoShakeType.Position));
			}
			else
			{
                LogManager.sharedManager.LogWarnning("WildDragonAnimationcController: _stageBackground has not been assigned");
			}
			
			if (_symbolsCollection != null)
			{
				shouldPlayTweenFlow = true;
                shake.insert(startDelay, _symbolsCollection.transform.shake(duration + 0.5f, new Vector3(shakeAmount, shakeAmount, 0), GoShakeType.Position));
			}
			else
			{
                LogManager.sharedManager.LogWarnning("WildDragonAnimationcController: _symbolsCollection has not been assigned");
			}

			// The flow plays only when at least one target was assigned; a missing target is
			// logged as a warning and skipped.
			if(shouldPlayTweenFlow)shake.play();
		}
	}
}

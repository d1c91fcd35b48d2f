/*
 * Drives the collect-symbols side bar on screen. When a win arrives, prepareForWinAnimtion flies a
 * particle from each collected reel symbol to the bar's example symbol, and the first arrival (or
 * an empty symbol list) starts tryStartingGrowingAnimtion, which tweens progress, reward and
 * counter toward values staged in the next* fields. When the bar is full,
 * completeExperinceAnimation shows an end screen whose button starts playDrainingAnimation, which
 * empties the bar and swaps in the next symbol. The progress, currentReward and
 * numberOfSymbolsCollected setters push each value into the bar and labels, so tweens drive the
 * display by setting these properties.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace MelriRia{

	public class SymbolSideBarComponent : MonoBehaviour
	{
		public SymbolSideBarWinScreen endScreenPrefab;
		public GameObject particleToShootPrefab;
		public GameObject effectOnSymbolPrefab; 
		public GameObject instructionsScreenPrefab;

		/// <summary>
		/// Timings are in seconds; effectOnSymbolPrefabDestroyDelay is how long each reward popup
		/// on a symbol lives before it is destroyed.
		/// </summary>
		public float effectOnSymbolPrefabDestroyDelay = 1.0f;
		public float completeExperienceDelay = 0.75f;
		public float shootToBarDuration = 0.50f;
		public GoEaseType shootItemEaseType = GoEaseType.QuadInOut;
		/// <summary>
		/// Rich-text color name wrapped around the target count in the collected label.
		/// </summary>
		public string colorOfCollectCapacity = "yellow";
		public float barGrowingAnimationDuration = 1.5f;

		private ITextComponent progressInText;
		/// <summary>
		/// When true, the progress setter moves the label's parent up along the bar as it fills.
		/// </summary>
		public bool m_shouldRaiseProgressPlaceHolder = false;
		private int _numberOfSymbolsCollected;
		public ParticleSystem particlesOnSwitch;
		
		public bool isVertical;
		public ProgressBar progressBar;
		public GameObject symbolExample;
		public tk2dSprite symbolSprite { get; private set;}
		
		public GameObject progressInTextObj;
		
		public AudioClip symbolFlyToBarClip;
		public AudioClip barLevelRisingClip;
		public AudioClip barCompletionClip;
		
		public int numberOfSymbolsToCollect;
		private int nextNumberOfSymbolsToCollect;
		
		public int numberOfSymbolsCollected {
			get{
				return _numberOfSymbolsCollected;
			}
			// Rebuilds the label from the new value and the current numberOfSymbolsToCollect. For
			// example, 3 of 10 with the default color gives "3 / <color=yellow>10</color>", so the
			// target must be set before this property for the label to show it.
			set{
				_numberOfSymbolsCollected = value;
				progressInText.text = string.Format("{0} / <color=" + colorOfCollectCapacity + ">{1}</color>", Tools.getNumericFormatString(value), Tools.getNumericFormatString(numberOfSymbolsToCollect));
			}
		}
		
		public GameObject currentRewardTextObj;
		private ITextComponent currentRewardText;
		
		private bool isEnabled = true;
		
		/// <summary>
		/// Values staged from the current win; they are applied only when the matching animation
		/// runs, not when the win arrives.
		/// </summary>
		private float nextProgress;
		private long nextCurrentReward;
		private int nextNumberOfSymbolsCollected;
		private string nextSymbolToCollect;
		
		private System.Action OnAnimtionComplete;
		
		/// <summary>
		/// Lets the growing animation start once per win, even though every landing shot item calls
		/// tryStartingGrowingAnimtion.
		/// </summary>
		private bool didStartAnimtion = false;
		
		private GameObject scorePlaceHolder;
		/// <summary>
		/// Label position captured in Start, used as the zero-progress baseline for raising the
		/// label.
		/// </summary>
		private Vector3 m_originalProgressBarParticlePosition;

		private long _currentReward;
		public long currentReward {
			get{
				return _currentReward;
			}
			set{
				_currentReward = value;
				currentRewardText.text = Tools.convetToThreeDigitWithEnding (value);
			}
		}
		
		private float _progress;
		public float progress {
			get {
				return _progress;
			}
			set {
				_progress = value;
				this.progressBar.progress = _progress;
				
				// Raises the label by the bar's full height (twice the clipped sprite's extents)
				// times progress. With extents.y of 1 and progress 0.5, it sits 1 unit above its
				// start. The move is skipped above 1, and while scorePlaceHolder is still null
				// before Start.
				if (_progress <= 1.0f && m_shouldRaiseProgressPlaceHolder && scorePlaceHolder != null) {
					scorePlaceHolder.transform.position = new Vector3 (m_originalProgressBarParticlePosition.x, m_originalProgressBarParticlePosition.y + progressBar.clippedSprite.GetBounds().extents.y * 2.0f * _progress, m_originalProgressBarParticlePosition.z);
				}
			}
		}

		public tk2dUIItem instructionsButton;
		
		public void setIsEnabled(bool isEnabled){
			this.isEnabled = isEnabled;
		}
		
		/// <summary>
		/// Stages the win's targets, then for each symbol spawns a shot particle toward the bar and
		/// a "+reward" popup parented to the symbol. Every popup shows the addedReward of the first
		/// entry in the win's symbol data. With no symbols nothing will land to trigger growth, so
		/// it starts directly.
		/// </summary>
		public void prepareForWinAnimtion(List<Symbol> symbolsList, SymbolSideBarSideExperienceWin sideExperienceWin, string resourceRequestTag,  System.Action OnComplete){
			nextProgress = sideExperienceWin.data.progress;
			nextCurrentReward = sideExperienceWin.data.currentReward;
			OnAnimtionComplete = OnComplete;
			
			numberOfSymbolsToCollect = sideExperienceWin.data.numberOfSymbolsToCollect;
			nextNumberOfSymbolsCollected = sideExperienceWin.data.numberOfSymbolsCollected;
			nextNumberOfSymbolsToCollect = sideExperienceWin.data.nextNumberOfSymbolsToCollect;
			nextSymbolToCollect = sideExperienceWin.data.nextSymbolToCollect;
			
			// Cleared so the first landing of this win can start the growth again.
			didStartAnimtion = false;
			
			Vector3 target = getObjectsTarget();
			long symbolRewardValue = 0;
			
			if(symbolsList.Count == 0){
				tryStartingGrowingAnimtion();
			}
			else{
				symbolRewardValue = sideExperienceWin.getSymbolsSideExperienceData()[0].addedReward;
			}
			
			foreach(Symbol symbol in symbolsList){
				GameObject obj = GameObject.Instantiate(particleToShootPrefab) as GameObject;
				shootItem(symbol.transform, obj, target, shootToBarDuration);
				
				GameObject particle = GameObject.Instantiate(effectOnSymbolPrefab) as GameObject;
				ITextComponent text = particle.GetComponentInChildren(typeof(ITextComponent)) as ITextComponent;
				text.text = (string.Format("+{0}", Tools.convetToThreeDigitWithEnding(symbolRewardValue)));
				particle.transform.position = symbol.transform.position + new Vector3(0.0f, 0.0f, -0.50f);

				particle.transform.parent = symbol.transform;
				GameObject.Destroy(particle, effectOnSymbolPrefabDestroyDelay);
			}
			
			if(symbolFlyToBarClip != null){
				SoundManager.sharedManager().playEffectFromClip(symbolFlyToBarClip);
			}
		}
		
		public void tryStartingGrowingAnimtion(){
			if(didStartAnimtion){
				return;
			}
			
			didStartAnimtion = true;
			
			int repeats = 2;
			
			// The counter jumps to its new value at once, while progress reaches its target in
			// half of barGrowingAnimationDuration and the reward over the full duration.
			numberOfSymbolsCollected = nextNumberOfSymbolsCollected;
			
			GoTweenFlow tweenFlow = new GoTweenFlow();
			
			var rewardTarget = new LongTweenProperty("currentReward", nextCurrentReward);
			var rewardConfig = new GoTweenConfig().addTweenProperty(rewardTarget);	
			var rewardTween = new GoTween(this, barGrowingAnimationDuration, rewardConfig);
			
			var progressTarget = new FloatTweenProperty("progress", nextProgress);
			var progressConfig = new GoTweenConfig().addTweenProperty(progressTarget);
			var progressTween = new GoTween(this, barGrowingAnimationDuration * 0.5f, progressConfig, tween => {});
			
			tweenFlow.insert(0.0f, progressTween);
			tweenFlow.insert(0.0f, rewardTween);

			// Pulses the example symbol repeats times. With the default 1.5 s and 2 repeats, it
			// scales up to 1.25 at 0 s and 0.75 s and back to 1 at 0.375 s and 1.125 s, each step
			// lasting 0.375 s.
			float springWidth = 1.25f;
			for(int i = 0; i<repeats; i++) {
				tweenFlow.insert(barGrowingAnimationDuration * i/repeats, symbolExample.transform.scaleTo (barGrowingAnimationDuration * 0.50f / repeats, new Vector3 (springWidth, springWidth, 1.0f)));
				tweenFlow.insert(barGrowingAnimationDuration * (i + 0.5f)/repeats, symbolExample.transform.scaleTo(barGrowingAnimationDuration * 0.50f / repeats, 1.0f));
			}
			
			// The callback sits on the flow's begin handler, so the caller continues as soon as
			// the flow starts rather than after the bar finishes growing.
			tweenFlow.setOnBeginHandler(tween =>{
				OnAnimtionComplete();
			});
			
			if(barLevelRisingClip != null){
				SoundManager.sharedManager().playEffectFromClip(barLevelRisingClip);
			}
			
			tweenFlow.play();
		}
		
		/// <summary>
		/// Runs during Instantiate, so the labels are bound before the displayer's construct sets
		/// progress and reward through the setters.
		/// </summary>
		private void Awake(){			
			currentRewardText = currentRewardTextObj.GetComponent(typeof(ITextComponent)) as ITextComponent;
			progressInText = progressInTextObj.GetComponent (typeof(ITextComponent)) as ITextComponent;
			instructionsButton.OnClick += openInstructions;
			symbolSprite = symbolExample.gameObject.GetComponent<tk2dSprite>();
			
			tk2dCameraAnchor cameraAnchor = GetComponent<tk2dCameraAnchor>();
			cameraAnchor.AnchorCamera = Camera.main;
			
			if (isVertical) {
				progressBar.orientation = Orientation.VERTICAL;
			} else {
				progressBar.orientation = Orientation.HORIZONTAL;
			}
		}
		
		// Use this for initialization
		void Start () {
			// Captures the label parent and its starting position, then reapplies the bar's
			// current progress through the setter so the label is placed for it.
			scorePlaceHolder = progressInTextObj.transform.parent.gameObject;
			m_originalProgressBarParticlePosition = scorePlaceHolder.transform.position;
			this.progress = this.progressBar.progress;
		}
		
		public void completeExperinceAnimation(Vector3 targetToShootAtOnBarComplete, string resourceRequestTag, System.Action onComplete){
			StartCoroutine(completeExperinceAnimationRoutine(targetToShootAtOnBarComplete, resourceRequestTag, onComplete));
		}
		
		/// <summary>
		/// Plays the completion clip, waits completeExperienceDelay, then opens the end screen
		/// showing the staged reward. onComplete is not called here but handed on to the draining
		/// animation that the end screen's button starts.
		/// </summary>
		IEnumerator completeExperinceAnimationRoutine(Vector3 targetToShootAtOnBarComplete, string resourceRequestTag, System.Action onComplete){
			
			if(barCompletionClip != null){
				SoundManager.sharedManager().playEffectFromClip(barCompletionClip);
			}
			
			yield return new WaitForSeconds(completeExperienceDelay);
			
			SymbolSideBarWinScreen endScreen = GameObject.Instantiate(endScreenPrefab) as SymbolSideBarWinScreen;
			
			endScreen.winAmount = nextCurrentReward;
			if(endScreen.scoreText != null){
				endScreen.scoreText.text = Tools.getNumericFormatString(nextCurrentReward);
			}
			
			endScreen.button.OnClick += () => {
						endScreen.Close();
						playDrainingAnimation(targetToShootAtOnBarComplete, resourceRequestTag, onComplete);
				};
		}
		
		public void playDrainingAnimation(Vector3 targetToShootAtOnBarComplete, string resourceRequestTag, System.Action onComplete){
			int repeats = 1;
			
			GoTweenFlow tweenFlow = new GoTweenFlow();
			
			// Drains in a third of the grow duration, 0.5 s with the default 1.5 s; reward,
			// progress and counter all tween to zero in parallel.
			float animationDownDuration = barGrowingAnimationDuration / 3.0f;
			var rewardTarget = new LongTweenProperty("currentReward", 0);
			var rewardConfig = new GoTweenConfig().addTweenProperty(rewardTarget);	
			var rewardTween = new GoTween(this, animationDownDuration * repeats, rewardConfig);
			
			var progressTarget = new FloatTweenProperty("progress", 0);
			var progressConfig = new GoTweenConfig().addTweenProperty(progressTarget);
			var progressTween = new GoTween(this, animationDownDuration * repeats, progressConfig);
			
			var numberOfSymboalsCollectedTarget = new IntTweenProperty("numberOfSymbolsCollected", 0);
			var symbolsCollectedConfig = new GoTweenConfig().addTweenProperty(numberOfSymboalsCollectedTarget);	
			var symbolsCollectedTween = new GoTween(this, animationDownDuration * repeats, symbolsCollectedConfig, tween => {
				// The target is set before the counter so the label shows the next goal, such as
				// "0 / 12".
				numberOfSymbolsToCollect = nextNumberOfSymbolsToCollect;
				numberOfSymbolsCollected = 0;
			});
			
			tweenFlow.insert(0.0f, progressTween);
			tweenFlow.insert(0.0f, rewardTween);
			tweenFlow.insert(0.0f, symbolsCollectedTween);
			
			// After draining, the example symbol switches to the sprite named by the lower-cased
			// nextSymbolToCollect before onComplete runs.
			tweenFlow.setOnCompleteHandler(tween =>{
				symbolSprite.SetSprite(nextSymbolToCollect.ToLower());
				particlesOnSwitch.Play(true);
				onComplete();
			});
			
			tweenFlow.play();
		}
		
		/// <summary>
		/// Point one unit toward negative z from the example symbol, where shot items land.
		/// </summary>
		public Vector3 getObjectsTarget()
		{
			return symbolExample.transform.position + new Vector3(0.0f, 0.0f, -1.0f);
		}

		/// <summary>
		/// The item stays hidden and parented to the symbol until its tween initializes. It is then
		/// placed 4 units toward negative z from the symbol and shown, flying to target while
		/// shrinking to 0.4 scale over the same duration.
		/// </summary>
		private void shootItem(Transform parent, GameObject itemToShoot, Vector3 target, float duration, bool isParticleSystem = true){
			itemToShoot.SetActive(false);
			itemToShoot.transform.parent = parent;
			
			GoTween positionTween = itemToShoot.transform.positionTo(duration, target);
			positionTween.setOnInitHandler(tween =>{
				Transform targetTransform = (Transform)tween.target;
				targetTransform.position = targetTransform.parent.position + new Vector3(0.0f, 0.0f, -4.0f);
				targetTransform.gameObject.SetActive(true);
			});
			positionTween.easeType = shootItemEaseType;
			// Each landing tries to start the growth, but only the first per win succeeds.
			// Particle systems are detached and stopped so particles already emitted can play out
			// instead of being cut off with the item.
			positionTween.setOnCompleteHandler(tween => {				
				tryStartingGrowingAnimtion();
                
                Transform targetTransform = (Transform)tween.target;
				GameObject obj = (targetTransform.gameObject as GameObject);
				if(isParticleSystem)
				{
					ParticleSystem [] particleSystems = obj.GetComponentsInChildren<ParticleSystem>();
					foreach(ParticleSystem  particleSystem in particleSystems){
						particleSystem.transform.parent = null;
						particleSystem.Stop();
					}
				}
				else
				{
					GameObject.DestroyImmediate (obj); 
				}
			});
			
			Go.addTween(positionTween);
			Go.addTween(itemToShoot.transform.scaleTo(duration, 0.4f));
		}
		
		/// <summary>
		/// isEnabled acts as a lock: it is cleared while the screen is open and restored by the
		/// screen's OnClose, and the displayer clears it during spins.
		/// </summary>
		public void openInstructions(){
			if(isEnabled){
				isEnabled = false;
				
				GameObject instructionsObj = GameObject.Instantiate(instructionsScreenPrefab) as GameObject;
				SymbolSideBarInstructionScreen instructions = instructionsObj.GetComponent<SymbolSideBarInstructionScreen>();
				instructions.setSprite(symbolSprite.spriteId);
				
				instructions.OnClose += () =>{
					setIsEnabled(true);
				};
			}
		}
	}
}

/*
 * Drives the dragon visuals of a slot machine respin feature. SetMachineSettings and
 * setReelSystemForFrame must run first, because the first run uses the machine background, the
 * resource tag and reel 0. The first run hides reel 0's symbols behind a white flash, registers
 * this object as each symbol's animated symbol, and places a big red or blue dragon inside a
 * lightning frame. m_RespinEnded sets the dragon's resting depth, and m_DragonWinPlaying stops win
 * routines from overlapping. Both end methods destroy the frame and return the dragon to reel
 * depth.
 */
namespace MelriRia
{

	using System;
	using System.Collections;
	using UnityEngine;
	using System.Collections.Generic;


	public class DoubleDragonRespinAnimator : MonoBehaviour, IRespinAnimator, IAnimatedSymbol
	{
	    private MachineSettings m_MachineSettings;
		private ReelSystem m_ReelSystem;
	
		[SerializeField]
		private GameObject m_SingleLightningPrefab;		
		[SerializeField]
		private GameObject m_BigFrameLightningPrefab;
		[SerializeField]
		private GameObject m_SmallFrameLightningPrefab;
		[SerializeField]
		private GameObject m_RespinPopupPrefab;
		[SerializeField]
		private GameObject m_WhitePanelPrefab;		
		[SerializeField][Space(10)]
		private AudioClip m_RespinAwardSound;
		[SerializeField]
		private AudioClip m_RedDragonSound;
		[SerializeField]
		private AudioClip m_BlueDragonSound;
		[SerializeField]
		private AudioClip m_LightningShootSound;
		[SerializeField]
		private AudioClip m_EventSpinSound;
		[SerializeField][Space(10)]
		private DoubleDragonRespinEndScreen m_RespinEndScreen;

	    private GameObject m_DragonObject;
		private GameObject m_DragonFrame;
		
		private bool m_RespinEnded;
		
		private bool m_IsCurrentlyBlueDragon;
		
		private bool m_IsFirstRespinSpin;
		
		private GameObject m_MachineBackground;

		private long m_PendingReward;

		private bool m_DragonWinPlaying = false;

		/// <summary>
		/// Of the three dragon depths, only DRAGON_POSITION_FRONT (4.2) is smaller than the frame's
		/// 4.3. The in-frame depth of 4.4 and the reel depth of 4.7 are both larger.
		/// </summary>
		public static readonly Vector3 FRAME_POSITION 				= new Vector3(0, 0, 4.3f);
		public static readonly Vector3 DRAGON_POSITION_ON_REEL		= new Vector3(0, 0, 4.7f);
		public static readonly Vector3 DRAGON_POSITION_IN_FRAME		= new Vector3(0, 0, 4.4f);
		public static readonly Vector3 DRAGON_POSITION_FRONT		= new Vector3(0, 0, 4.2f);

		private string resourceRequestTag	= string.Empty;

		private void Start() {
		}

		public void OnSpinStart() {
			// Stops any dragon routine still running and clears m_DragonWinPlaying.
			StopAllCoroutines();
			m_DragonWinPlaying = false;
			// A dragon left at the front depth by a routine that was stopped midway is also put
			// back on the reel.
			if(m_DragonObject != null) {
				m_DragonObject.transform.localPosition = DRAGON_POSITION_ON_REEL;
			}
		}

		public IEnumerator runEndOfExperienceFromStickyExperience(List<GameObject> stickyAnimationsForRespin, GameObject[][] symbolsToUseAsWinAnimations, Action onCompletion, long winAmount, List<GameObject> additionalStickyPrefabs) {
			
			SoundManager.sharedManager().stopSpinSound(2.0f);
			
			// Marks the feature as finished, so later win routines rest the dragon at reel depth.
			// The dragon object stays on the reel until the next first run replaces it.
			m_RespinEnded = true;
			
			if(m_DragonObject != null) {
				m_DragonObject.transform.localPosition = DRAGON_POSITION_ON_REEL;
			}
			
			if(m_DragonFrame != null) {
				Destroy(m_DragonFrame);
			}
			
			if(onCompletion != null) {
				onCompletion();
			}
			yield break;
		}

		public IEnumerator delayBeforeGivingBackControl(List<RespinSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion) {
			// Hands control back at once, with no delay.
			onCompletion();
			yield break;
		}
		
		public IEnumerator runEndExperienceAnimation(List<RespinSideExperienceSymbolData> symbolsSideExperienceData, Action onCompletion) {
			
			m_RespinEnded = true;
			
			if(m_DragonObject != null) {
				m_DragonObject.transform.localPosition = DRAGON_POSITION_ON_REEL;
			}
			
			if(m_DragonFrame != null) {
				Destroy(m_DragonFrame);
			}
			
			onCompletion();
			yield break;
		}

		public IEnumerator runFirstRunOfExperience (RespinSideExperienceWin win, Action onCompletion, int spinsLeftForExperience) {
			
			m_RespinEnded = false;
			m_IsFirstRespinSpin = true;
		
			// The dragon is blue only when the respin symbol is "NORMAL_1_RESPIN". Any other
			// symbol gives the red dragon prefab and the red dragon sound.
			m_IsCurrentlyBlueDragon = win.resultData.respinSymbol == "NORMAL_1_RESPIN";
			
			SoundManager.sharedManager().stopSpinSound();
			SoundManager.sharedManager().changeBackgroundMusic(m_EventSpinSound);
			SoundManager.sharedManager().playSpinSound();
			
			SoundManager.sharedManager().playEffect(m_LightningShootSound);

			m_DragonFrame = (GameObject)Instantiate(m_BigFrameLightningPrefab);

			// The prefab is loaded under the tag that SetMachineSettings stored.
			GameObject dragonPrefab = ResourceManager.sharedManager.LoadPrefab(m_IsCurrentlyBlueDragon ? "DD_BigBlueDragon" : "DD_BigRedDragon", resourceRequestTag);

			// A dragon left over from an earlier feature is destroyed before the new one is
			// created.
			if(m_DragonObject != null) {
				Destroy(m_DragonObject);
			}
			m_DragonObject = (GameObject)Instantiate(dragonPrefab);
			
			// Both objects are added to reel 0 before their local positions are set, which puts
			// the dragon at the in-frame depth behind the frame.
			m_ReelSystem.reelsList[0].addReelObject(m_DragonObject);
			m_ReelSystem.reelsList[0].addReelObject(m_DragonFrame);

			m_DragonObject.transform.localPosition = DRAGON_POSITION_IN_FRAME;
			m_DragonFrame.transform.localPosition = FRAME_POSITION;
			
			// Waits about one second for the flash swap before the award sound and the popup.
			yield return StartCoroutine(dragonEntryRoutine(win));
			
			SoundManager.sharedManager().playEffect(m_RespinAwardSound);
			
			GameObject popup_object = (GameObject)Instantiate(m_RespinPopupPrefab);
			popup_object.transform.parent = transform;
			popup_object.GetComponent<RespinPopup>().numOfSpinsLeft = spinsLeftForExperience;

			// The background shake runs alongside the popup's first-spin animation, which is
			// awaited.
			GoTween shake = m_MachineBackground.transform.shake(2, new Vector3(10, 10, 0));
			yield return StartCoroutine(popup_object.GetComponent<RespinPopup>().runFirstSpinAnimation());

			// The delayed destroy keeps the popup for one more second.
			Destroy(popup_object, 1.0f);

			// This is not awaited, so the dragon can still be animating when onCompletion runs.
			// Meanwhile m_DragonWinPlaying blocks getAnimationForEvent from starting a second
			// routine.
			StartCoroutine(dragonWinRoutineRespin());

			yield return new WaitForSeconds(1);
			
			onCompletion();
		}
		
		public void showWinPopUpIfNeeded (Action onCompletion) {
			onCompletion();
		}

		public void setReelSystemForFrame(ReelSystem reelSystem) {
			m_ReelSystem = reelSystem;
		}

		public IEnumerator animateLastRespin (int spinsLeftForExperience) {
			// Spawns a popup the same way the first run does, awaits its last-spin animation, and
			// destroys it a second later.
			GameObject popup_object = (GameObject)Instantiate(m_RespinPopupPrefab);
			popup_object.transform.parent = transform;
			popup_object.GetComponent<RespinPopup>().numOfSpinsLeft = spinsLeftForExperience;
			yield return StartCoroutine(popup_object.GetComponent<RespinPopup>().runLastSpinAnimation());
			Destroy(popup_object, 1.0f);			
		}
		
		public IEnumerator runRespinsLeftPopup(int spinsLeftForExperience) {
			// Same pattern as animateLastRespin, but it plays the spins-left animation instead.
			GameObject popup_object = (GameObject)Instantiate(m_RespinPopupPrefab);
			popup_object.transform.parent = transform;
			popup_object.GetComponent<RespinPopup>().numOfSpinsLeft = spinsLeftForExperience;
			yield return StartCoroutine(popup_object.GetComponent<RespinPopup>().runSpinsLeftAnimation());
			Destroy(popup_object, 1.0f);			
		}
		
		public void SetMachineSettings(MachineSettings _machineSettings, GameObject machine) {
			
			// The machine needs a direct child named "Background". FindChild returns null
			// otherwise, and the .gameObject access then throws.
			m_MachineBackground = machine.transform.FindChild("Background").gameObject;
			
			resourceRequestTag = _machineSettings.MACHINE_TAG;
		}
		public void addUnderlyingSymbol(Symbol symbol) {
		}
		
		public void setResourceRequestString(string resourceString) {
		}
		
		public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, bool soundShouldPlay = true) {
			yield break;
		}

		/// <summary>
		/// Starts at most one dragon routine and returns without waiting for it. After the feature
		/// ends it uses the silent routine, and during respins it uses the one that plays the
		/// dragon sound.
		/// </summary>
		public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelIndex, bool soundShouldPlay = true) {

			if(!m_DragonWinPlaying) {
				if(m_RespinEnded) {
					StartCoroutine(dragonWinRoutine());
				} else {
					StartCoroutine(dragonWinRoutineRespin());
				}
			}

			yield break;
		}

		IEnumerator dragonEntryRoutine(RespinSideExperienceWin win) {
			// Dragon and frame stay hidden while the white panel fades in over 0.5 s. At full
			// white, reel 0's symbols are registered and hidden and the dragon and frame are
			// shown. The panel then fades out over 0.5 s, so the swap itself is never seen.
			m_DragonObject.SetActive(false);
			m_DragonFrame.SetActive(false);
			
			GameObject flash_object = (GameObject)Instantiate(m_WhitePanelPrefab);
			flash_object.transform.parent = transform;
			Material flash_mat = flash_object.GetComponent<Renderer>().material;
			Color transparent_color = new Color(1, 1, 1, 0);
			flash_mat.color = transparent_color;
			
			GoTween color_tween;
			color_tween = flash_mat.colorTo(0.5f, Color.white, "_Color");
			color_tween.easeType = GoEaseType.CircIn;
			Go.addTween(color_tween);
			yield return StartCoroutine(color_tween.waitForCompletion());
			
			List<Symbol> symbols = m_ReelSystem.reelsList[0].symbolList;
			
			foreach(Symbol symbol in symbols) {
				symbol.setAnimatedSymbol(this);
				symbol.gameObject.SetActive(false);
			}

			m_DragonObject.SetActive(true);
			m_DragonFrame.SetActive(true);

			color_tween = flash_mat.colorTo(0.5f, transparent_color, "_Color");
			color_tween.easeType = GoEaseType.CircOut;
			Go.addTween(color_tween);
			yield return StartCoroutine(color_tween.waitForCompletion());
			
			if(flash_object != null) {
				Destroy(flash_object);
			}
		}

		/// <summary>
		/// Plays the "Big" clip at the front depth with the matching colour's sound and polls each
		/// frame until the clip stops. The dragon then rests at reel depth if the feature has
		/// ended, or back in the frame otherwise.
		/// </summary>
		IEnumerator dragonWinRoutineRespin() {
			m_DragonWinPlaying = true;
			tk2dSpriteAnimator animator = m_DragonObject.GetComponent<tk2dSpriteAnimator>();
			animator.Play("Big");
			m_DragonObject.transform.localPosition = DRAGON_POSITION_FRONT;
			SoundManager.sharedManager().playEffect(m_IsCurrentlyBlueDragon ? m_BlueDragonSound : m_RedDragonSound);
			while(animator.IsPlaying("Big")) {
				yield return null;
			}
			// The null check covers a dragon that was destroyed while the clip was playing.
			if(m_DragonObject != null) {
				m_DragonObject.transform.localPosition = m_RespinEnded ? DRAGON_POSITION_ON_REEL : DRAGON_POSITION_IN_FRAME;
				m_DragonWinPlaying = false;
			}
		}

		/// <summary>
		/// Works like dragonWinRoutineRespin but plays no sound effect.
		/// </summary>
		IEnumerator dragonWinRoutine() {
			m_DragonWinPlaying = true;
			tk2dSpriteAnimator animator = m_DragonObject.GetComponent<tk2dSpriteAnimator>();
			animator.Play("Big");
			m_DragonObject.transform.localPosition = DRAGON_POSITION_FRONT;
			while(animator.IsPlaying("Big")) {
				yield return null;
			}
			if(m_DragonObject != null) {
				m_DragonObject.transform.localPosition = m_RespinEnded ? DRAGON_POSITION_ON_REEL : DRAGON_POSITION_IN_FRAME;
				m_DragonWinPlaying = false;
			}
		}

		#region IAnimatedSymbol implementation
		/// <summary>
		/// These IAnimatedSymbol members all return null, and their setters discard the value.
		/// </summary>
		public System.Collections.Generic.List<Symbol> underlyingSymbols
		{
			get
			{
				return null;
			}
		}

		public UnityEngine.GameObject AnimationGameObject
		{
			get
			{
				return null;
			}
			set
			{

			}
		}

		public Action<IAnimatedSymbol> onAnimatedSymbolSplit
		{
			get {
				return null;
			}
			set {

			}
		}
		#endregion
		

	}
}

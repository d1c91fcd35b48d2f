/*
 * Drives a side bar that counts collected symbols toward a goal and shows a running reward. init
 * reads the goal, and DisplayInitialState restores the saved score and reward. On each spin start
 * any running tooltip fades out and the scatter flag is stored; on spin end the bar slides into
 * view. For a symbol-sidebar win, winRoutine tweens the reward, flies particles from the symbols,
 * plays the phoenix overlay and fills the bar; when the goal is reached it opens the end screen
 * and resets to zero. It then hides or shows the bar by the stored free-spin flag before calling
 * the win callback. Score, goal, reward and visibility are fields shared by these coroutines.
 */
using UnityEngine;
using MelriRia;
using System.Collections.Generic;


namespace MelriRia{
	
	public sealed class PhoenixSynergySideBarDisplayer : AbstractSymbolCollectBarDisplayer{
		[SerializeField] private SpriteRenderer tooltip;
		[SerializeField] private tk2dUIItem barButton;
		[SerializeField] private ProgressBar m_BarFill;
		
		/// <summary>
		/// Overwritten in Awake with the scene position; this is the shown position, and the hidden
		/// one is 300 units to its left.
		/// </summary>
		[SerializeField] private Vector3 m_DefualtLocation;
		[SerializeField] public GameObject m_CollectTextObject;
		[SerializeField] public GameObject m_RewardTextObject;
		[SerializeField] public SpriteRenderer m_BarFrameSprite;
		
		private ITextComponent m_CollectText;
		private ITextComponent m_RewardText;

		[SerializeField] private GameObject m_ParticleToShootPrefab;
		[SerializeField] private GameObject m_ParticleToBarPrefab;
		[SerializeField] private Transform m_ShootParticlesTarget;
		[SerializeField] private Transform m_ShootBarParticleTarget;
		[SerializeField] private GameObject m_PhoenixWinPrefab;
		
		/// <summary>
		/// Captured in Awake before Start clears the frame, so each fill can flash the frame back
		/// to this color before fading it.
		/// </summary>
		private Color m_FrameDefaultColor;
		[SerializeField] private OneTimeParticleTrail m_PhoenixParticleToBar;

		[SerializeField] private PhoenixSymbolSideBarWinScreen m_BarCompleteScreen;
		

		[SerializeField] private AudioClip m_BarFillSound;
		[SerializeField] private AudioClip m_PhoenixShowSound;
		[SerializeField] private AudioClip m_BarFillCompleteSound;

		[SerializeField] private SpriteRenderer fadeLayerRenderer;
		
		/// <summary>
		/// Set true when a tooltip chain starts in onBarClick and false when that chain completes;
		/// spin start checks it before fading the tooltip.
		/// </summary>
		private bool toolTipAnimationIsRunning;
		
		/// <summary>
		/// Holds the tooltip chain from onBarClick; the chain in barFillAnimation is a separate
		/// local variable and never lands here.
		/// </summary>
		private GoTweenChain chain;
		
		public PhoenixSynergySideBarDisplayer(){}
		
		
		/// <summary>
		/// Compared with the incoming collected count so particles and fill play only when the
		/// count grew.
		/// </summary>
		private int m_CurrentScore;
		/// <summary>
		/// Used as the divisor for the fill fraction and in the "score/goal" text, so init must run
		/// before any fill.
		/// </summary>
		private int m_CollectTarget;
		
		// Use this for initialization
		void Awake () {
			// Clicking the bar replays the tooltip fade-in, hold and fade-out.
			barButton.OnClick += onBarClick;
			
			m_DefualtLocation = transform.position;
			m_FrameDefaultColor = m_BarFrameSprite.color;
			m_CollectText = m_CollectTextObject.GetComponent<ITextComponent>();
			m_RewardText = m_RewardTextObject.GetComponent<ITextComponent>();
		}
		
		// Use this for initialization
		void Start () {
			// The frame starts invisible and only flashes during a fill, which then fades it back
			// to clear.
			m_BarFrameSprite.color = Color.clear;
		}
		
		
		protected override void init(MachineSettings settings)
		{
			m_CollectTarget = settings.data.sideExperiencesConfiguration.symbolSideBarConfiguration.goal;
			m_CurrentScore = 0;
		}
		
		private bool m_InFreeSpins;
		
		public override void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{
			// Stops the tooltip's tweens and fades it to zero in 0.3 s, so a new spin does not
			// keep the hint on screen.
			if (toolTipAnimationIsRunning && chain != null)
			{
				Go.killAllTweensWithTarget(tooltip);
            
				GoTween t = tooltip.Fade(0.3f, 0f);
				Go.addTween(t);
			}
			
			// A scatter is treated as entering free spins; winRoutine reads this afterwards to
			// decide whether the bar should be hidden.
			m_InFreeSpins = spinResult.hasScatter;
		}

		public override void DisplaySideExperienceOnSpinEnd()
		{
			showBarAnimation(true);
		}

		private void showBarAnimation(bool show)
		{
			// Kills any slide already running on the transform so the two slides do not fight over
			// the position.
			Go.killAllTweensWithTarget(transform);
			
			if (!show)
			{
				Go.to(transform, 0.5f, new GoTweenConfig().position(m_DefualtLocation + Vector3.left * 300f).setEaseType(GoEaseType.BackIn));
			}
			else
			{
				Go.to(transform, 0.5f, new GoTweenConfig().position(m_DefualtLocation).setEaseType(GoEaseType.BackOut));
			}

			// The flag changes as soon as the slide starts, not when it finishes, so a second call
			// at once sees the new state.
			m_BarIsHidden = !show;
		}

		public override void DisplaySideExperience(IWin win, bool isStopSpinPressed, System.Action<long> onWinEnd){
			ISideExperienceWin sideExpWin = ((ISideExperienceWin)win);
			if(sideExpWin.getSideWinType() == SIDE_WIN_TYPE.SYMBOL_SIDEBAR_WIN)
			{
				SymbolSideBarSideExperienceWin symbolCollectWin = ((SymbolSideBarSideExperienceWin)win);
				StartCoroutine(winRoutine(symbolCollectWin, onWinEnd));
			}
		}

		/// <summary>
		/// The reward tween finds this property by the string "displayedReward", so renaming it
		/// breaks the tween. Values from 1,000,000 up show in millions with three decimals, e.g.
		/// 2,500,000 gives "2.500M" (separators follow the current culture); smaller values go
		/// through Tools.getNumericFormatString.
		/// </summary>
		public long displayedReward
		{
			get
			{
				return m_DisplayedReward;
			}
			set
			{
				m_DisplayedReward = value;
				if (m_DisplayedReward >= 1000000)
				{
					m_RewardText.text = (((float)m_DisplayedReward) / 1000000).ToString("N3") + "M";
				}
				else
				{
					m_RewardText.text = Tools.getNumericFormatString(m_DisplayedReward);
				}
			}
		}

		private long m_DisplayedReward;

		private bool m_BarIsHidden;
		
		private System.Collections.IEnumerator winRoutine(SymbolSideBarSideExperienceWin win, System.Action<long> onComplete){
			int newScore = win.data.numberOfSymbolsCollected;
			// Stops a reward tween left from a previous win so the new one starts from the current
			// shown value.
			Go.killAllTweensWithTarget(this);
			
			// Counts the shown reward toward the reward divided by the multiplier over 5 s, e.g. a
			// reward of 600 with multiplier 3 counts to 200.
			LongTweenProperty rewardProp = new LongTweenProperty("displayedReward", win.data.currentReward/win.data.multiplier);
			Go.to(this, 5f, new GoTweenConfig().addTweenProperty(rewardProp).setEaseType(GoEaseType.Linear));
			
			// When the collected count did not grow, all animation is skipped and only the bar
			// visibility and the callback run.
			if(m_CurrentScore < newScore){
				
				//TweenFlow
				GoTweenFlow particles_tweens = new GoTweenFlow();
				int counter = 0;
				foreach (SymbolSideBarSideExperienceData symbolData in win.getSymbolsSideExperienceData()) {
					GameObject particle_shoot_effect = GameObject.Instantiate(m_ParticleToShootPrefab) as GameObject;
					particle_shoot_effect.transform.SetParent(m_ShootParticlesTarget, false);
					// SetParent with false keeps the prefab's local values, so the world position
					// is then set to the symbol's x and y at z 0; the tween to local zero flies it
					// onto the target.
					particle_shoot_effect.transform.position = new Vector3(symbolData.symbol.transform.position.x, symbolData.symbol.transform.position.y, 0);
					GoTween shootTween = particle_shoot_effect.transform.localPositionTo(0.15f, Vector3.zero);
					shootTween.easeType = GoEaseType.SineIn;
					// Each shoot prefab needs a OneTimeParticleTrail, which is found on the
					// tween's target transform when the flight ends.
					shootTween.setOnCompleteHandler(t=>{((Transform)((GoTween)t).target).GetComponent<OneTimeParticleTrail>().DestroyParticles();});
					// All flights are inserted at time 0, so they fly at the same time and the
					// flow ends after about 0.15 s.
					particles_tweens.insert(0, shootTween);
					counter++;
				}
				
				particles_tweens.play();
				SoundManager.sharedManager().playEffect(m_PhoenixShowSound);
				yield return StartCoroutine( particles_tweens.waitForCompletion() );
				
				// The phoenix overlay lasts about 2 s but only 1 s is waited, so the bar fill
				// starts while the overlay is still fading out.
				StartCoroutine( phoenixAnimation());
				yield return new WaitForSeconds(1f);
				
				// Goal reached: the fill and the end screen are both awaited. Then the reward
				// tween is killed so it cannot overwrite the zero, and score, bar and reward are
				// reset.
				if(win.data.numberOfSymbolsCollected >= win.data.numberOfSymbolsToCollect)
				{
					yield return StartCoroutine(barFillAnimation(newScore, true));
					yield return StartCoroutine(showEndScreen(win));
					Go.killAllTweensWithTarget(this);
					m_CurrentScore = 0;
					updateCollectBarGraphics(0, 0);
					displayedReward = 0;
				}
				else
				{
					// Just play the animation
					StartCoroutine(barFillAnimation(newScore, false));
					m_CurrentScore = newScore;
				}
			}

			
			// Hides the bar during free spins and shows it otherwise, sliding only when the
			// current state differs.
			if (m_InFreeSpins != m_BarIsHidden)
			{
				showBarAnimation(!m_InFreeSpins);
			}
			
			// Reached on every path, so the caller always gets the win amount back.
			onComplete(win.getWinAmount());
		}

		private System.Collections.IEnumerator showEndScreen(SymbolSideBarSideExperienceWin win)
		{
			// The prefab must carry both a Screen and a PhoenixSymbolSideBarWinScreen; it receives
			// the win before the loop waits for it.
			Screen endScreen = GameObject.Instantiate(m_BarCompleteScreen).GetComponent<Screen>();
			bool screenOpen = true;
			PhoenixSymbolSideBarWinScreen symbolCollectEndScreen = endScreen.GetComponent<PhoenixSymbolSideBarWinScreen>();
			symbolCollectEndScreen.init(win);
			endScreen.onClose += (Screen _screen)=>{screenOpen=false;};
			// Polls once per frame until the screen's onClose handler clears the flag, so the
			// caller resumes only after the player closes it.
			while(screenOpen)
			{
				yield return null;
			}
		}
		
		private System.Collections.IEnumerator phoenixAnimation()
		{
			// Going by the tooltip calls, Fade takes a duration and a target alpha: the overlay
			// dims to 0.4 in 0.5 s, holds 1.5 s with the phoenix, fades back, and the phoenix is
			// destroyed 0.5 s later.
			Go.addTween(fadeLayerRenderer.Fade(0.5f, 0.4f));

			Animator phoenixAnim = GameObject.Instantiate(m_PhoenixWinPrefab).GetComponent<Animator>();
			
			yield return new WaitForSeconds(1.5f);

			Go.addTween(fadeLayerRenderer.Fade(0.5f, 0));
			
			yield return new WaitForSeconds(0.5f);
			GameObject.Destroy(phoenixAnim.gameObject);
		}
		
		
		private System.Collections.IEnumerator barFillAnimation(long newScore, bool isCompleteBar){
			Go.killAllTweensWithTarget(m_BarFill);
			
			//create and shoot particles
			OneTimeParticleTrail particle = GameObject.Instantiate(m_PhoenixParticleToBar) as OneTimeParticleTrail;
			// The particle flies to the target's position pushed 0.5 further in z, through two
			// fixed points, (512,384) then (300,100), over 1 s with CubicIn easing.
			float z = m_ShootBarParticleTarget.position.z + 0.5f;
			Vector3 targetPos = m_ShootBarParticleTarget.position;
			targetPos.z = z;
			Vector3[] nodes = new Vector3[]{
				new Vector3(512f,384f,z),
				new Vector3(300f,100f,z),
				targetPos};
			GoTween shootTween = Go.to(particle.transform, 1, new GoTweenConfig()
				.positionPath(new GoSpline(nodes))
				.setEaseType(GoEaseType.CubicIn)
				.onComplete(t=>{
					particle.DestroyParticles();
				}));
			// The bar only reacts after the particle arrives, since the flight is awaited.
			yield return StartCoroutine( shootTween.waitForCompletion() );
			
			//animate bar
			Go.killAllTweensWithTarget(m_ShootBarParticleTarget);
			
			m_BarFrameSprite.transform.localScale = Vector3.one;

			GoTweenChain chain = new GoTweenChain();
			chain.append(
                Go.to(m_ShootBarParticleTarget, 0.15f, new GoTweenConfig().scale((Vector3.up + Vector3.right) * 1.2f + Vector3.forward).setEaseType(GoEaseType.SineIn)));
			chain.append(
				Go.to(m_ShootBarParticleTarget, 0.5f, new GoTweenConfig().scale(Vector3.one).setEaseType(GoEaseType.SineOut)));
			chain.play();

			m_CollectText.text = string.Format("{0}/{1}", newScore, m_CollectTarget);
			
			Go.killAllTweensWithTarget(m_BarFrameSprite);
			m_BarFrameSprite.color = m_FrameDefaultColor;
			GoTweenFlow flow = new GoTweenFlow();
			// Fill fraction is score over goal, e.g. 3 of 10 gives 0.3; on completion the score
			// equals the goal and the fraction is 1.
			float targetPercent = ((float)newScore)/((float)m_CollectTarget);
			flow.insert(0, Go.to(m_BarFill, 1f, new GoTweenConfig().floatProp("progress", targetPercent).setEaseType(GoEaseType.CubicOut)));
			// The frame snaps to its default color and fades to clear over the same second the
			// fill runs.
			flow.insert(0, Go.to(m_BarFrameSprite, 1f, new GoTweenConfig().colorProp("color", Color.clear).setEaseType(GoEaseType.CubicIn)));
			flow.play();

			flow.setOnBeginHandler(t=>{
				SoundManager.sharedManager().playEffect(m_BarFillSound);
				// A completing fill plays the completion sound together with the normal fill
				// sound.
				if(isCompleteBar)
					SoundManager.sharedManager().playEffect(m_BarFillCompleteSound);
			});
			
			yield return StartCoroutine( flow.waitForCompletion() );
		}
		
		
		/// <summary>
		/// Restores the saved collected count and reward from the result set. Here the reward is
		/// shown without dividing by the multiplier.
		/// </summary>
		public override void DisplayInitialState(ResultSet spinResult)
		{
			foreach (ISideExperienceResultData sideExperiencesResultData in spinResult.GetSideExperiencesResultData())
			{
				if (sideExperiencesResultData.type == SideExperienceDataType.SYMBOL_SIDE_BAR_EXPERIENCE)
				{
					SymbolSideBarSideExperienceResultData result = (SymbolSideBarSideExperienceResultData)sideExperiencesResultData;
					
					m_CurrentScore = result.data.numberOfSymbolsCollected;
					displayedReward = result.data.currentReward;
					updateCollectBarGraphics(m_CurrentScore, ((float)m_CurrentScore)/((float)m_CollectTarget));
				}
			}
			// Plays the tooltip once when the machine first appears.
			barButton.SimulateClick();
		}

		
		private void updateCollectBarGraphics(int _score, float percent){
			m_CurrentScore = _score;
			
			// Kills an in-flight fill so it cannot overwrite the progress set directly below.
			Go.killAllTweensWithTarget(m_BarFill);
			m_CollectText.text = string.Format("{0}/{1}", _score, m_CollectTarget);
			m_BarFill.progress = percent;
		}
		
		private void onBarClick(){
			Go.killAllTweensWithTarget(tooltip);
			chain = new GoTweenChain();
			GoTween fadeInTween = tooltip.Fade(0.3f, 1f);
			GoTween fadeOutTween = tooltip.Fade(0.3f, 0f);
			// Fades in over 0.3 s, holds 4 s, then fades out over 0.3 s; killing the tooltip's
			// tweens first lets a repeat click restart this from the current alpha.
			chain.append(fadeInTween).appendDelay(4).append(fadeOutTween);
			chain.setOnCompleteHandler(t=>{toolTipAnimationIsRunning = false;});
			toolTipAnimationIsRunning = true;
			chain.play();
		}
		
		private void OnDestroy()
		{
			// Stops tweens still aimed at these objects so none runs on a destroyed component.
			Go.killAllTweensWithTarget(this);
			Go.killAllTweensWithTarget(m_BarFrameSprite);
			Go.killAllTweensWithTarget(m_ShootBarParticleTarget);
			Go.killAllTweensWithTarget(tooltip);
		}
	}//end of class
}//end of namespace

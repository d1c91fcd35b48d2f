/*
 * Drives the challenge progress bar: the fill fraction, a particle marker that rides the top of
 * the fill, and a "collected/target" label. AddProgress raises the end values and runs a tween
 * that sets the Progress and SymbolsCollected properties. A call made while a tween runs is queued
 * and starts from the latest totals. For symbol challenges, particles fly from each collected reel
 * symbol to the reward icon. ChallengeResultData, the per-spin result record for a challenge, is
 * also declared here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia {
    public class ChallengeProgressBar : MonoBehaviour {

		public GameObject m_ProgressTextObject;
		public GameObject m_ParticleToShootPrefab;
		public GameObject m_EffectOnSymbolPrefab;
		public tk2dUIItem instructionButton;
		public ParticleSystem m_ProgreesBarPartice;
		public ProgressBar progressBar;
		public tk2dSprite m_RewardTypeIcon;
		/// <summary>
		/// Holds the current fill fraction. Set it only through Progress, so that the particle
		/// marker and the bar stay in step.
		/// </summary>
		public float m_progress;
		
		private ITextComponent m_ProgressText;
		private float m_nextProgress;
		public float SHOOT_TO_BAR_ANIMATION_DURATION = 1f;
		private int m_numOfSymbolsToCollect;
		private int m_numOfSymbolsCollected;
		/// <summary>
		/// Running total that the next tween grows toward. AddProgress builds on this value instead
		/// of the shown count while a tween is running.
		/// </summary>
		private int m_nextNumOfSymbolsCollected;
		private bool m_isUIEnable = true;
		private bool m_isAnimated;
		public float BAR_GROWING_ANIMATION_DURATION = 1.5f;
		private Vector3 m_originalProgressBarParticlePosition;
		private Action m_pendingOnComplete;

		public bool IsUIEnable {
			get {
				return m_isUIEnable;
			}
			set {
				m_isUIEnable = value;
			}
		}

		/// <summary>
		/// Raises the particle marker above its start position by the full sprite height (twice its
		/// extents) times the fraction. For example, 0.25 lifts it a quarter of the bar's height.
		/// Above 1 the marker stays where it is, but the bar still gets the raw value.
		/// </summary>
		public float Progress {
			get {
				return m_progress;
			}
			set {
				m_progress = value;
				if (m_progress <= 1f) {
					m_ProgreesBarPartice.transform.position = new Vector3 (m_originalProgressBarParticlePosition.x, m_originalProgressBarParticlePosition.y + progressBar.clippedSprite.GetBounds().extents.y * 2 * m_progress, m_originalProgressBarParticlePosition.z);
				}
				progressBar.progress = m_progress;
			}
		}

		/// <summary>
		/// Also rewrites the label. The growth tween sets this property frame by frame, so the
		/// count ticks up on screen.
		/// </summary>
		public int SymbolsCollected {
			get {
				return m_numOfSymbolsCollected;
			}
			set {
				m_numOfSymbolsCollected = value;
				m_ProgressText.text = string.Format ("{0}/{1}", m_numOfSymbolsCollected, m_numOfSymbolsToCollect);
			}
		}

		/// <summary>
		/// Stops the particles and records where they start, because Progress positions the marker
		/// relative to this point.
		/// </summary>
		private void Awake() {
			m_ProgressText = m_ProgressTextObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
			m_ProgreesBarPartice.Stop();
			m_originalProgressBarParticlePosition = m_ProgreesBarPartice.transform.position;
		}

		private void OnClickInstructionButton() {
			if (m_isUIEnable) {

			}
		}



		/// <summary>
		/// Sets the fields directly and then assigns both properties, so the bar, the marker and
		/// the label all update with no animation. Target 20 with 5 accumulated gives Progress 0.25
		/// and the label "5/20". A zero target makes the division yield infinity or NaN.
		/// </summary>
		public void initateProgress(ChallengeProgressionData challengeProgressionData, eChallengeRewardType challangeRewardType) {
			m_numOfSymbolsToCollect = challengeProgressionData.target;
			m_numOfSymbolsCollected = challengeProgressionData.accumulated;
			Progress = (float)challengeProgressionData.accumulated / challengeProgressionData.target;
			SymbolsCollected = m_numOfSymbolsCollected;
			m_RewardTypeIcon.SetSprite (challangeRewardType.ToString ());
		}

		/// <summary>
		/// Adds one count per symbol. With 4 of 20 collected and 3 symbols, the new end values are
		/// 7 and 0.35. A second call with 2 symbols during that tween builds on 7, giving 9 and
		/// 0.45, and is queued. onComplete must not be null, because it is invoked unchecked.
		/// </summary>
		public void AddProgress(List<Symbol> symbolList, Action onComplete) {
			m_nextNumOfSymbolsCollected = (m_isAnimated ? m_nextNumOfSymbolsCollected : m_numOfSymbolsCollected) + symbolList.Count;
			m_nextProgress = (float)m_nextNumOfSymbolsCollected / m_numOfSymbolsToCollect;
			collectedSymbolsParticlesAnimation (symbolList);
			tryStartingGrowingAnimtion (() => {
				onComplete.Invoke();
			});
		}


		/// <summary>
		/// Adds exactly one count per result, with no particle flight.
		/// </summary>
		public void AddProgress(ChallengeResultData challengeResultData, Action onComplete) {
			m_nextNumOfSymbolsCollected = (m_isAnimated ? m_nextNumOfSymbolsCollected : m_numOfSymbolsCollected) + 1;
			m_nextProgress = (float)m_nextNumOfSymbolsCollected / m_numOfSymbolsToCollect;
			tryStartingGrowingAnimtion (() => {
				onComplete.Invoke();
			});
		}
			
		/// <summary>
		/// While a growth tween runs, a second call is queued: a new growth to the latest end values
		/// starts when the current one ends, and its onComplete runs after that.
		/// </summary>
		public void tryStartingGrowingAnimtion(Action onComplete) {
			// Chains the callback onto the pending delegate. The restart later reads
			// m_nextProgress and m_nextNumOfSymbolsCollected, so one follow-up tween covers every
			// call queued meanwhile.
			if (m_isAnimated) {
				m_pendingOnComplete += onComplete;
				return;
			}
			m_isAnimated = true;
			GoTweenFlow flow = new GoTweenFlow ();
			GoTweenConfig config = new GoTweenConfig ();
			m_ProgreesBarPartice.Play ();
			// The false flag makes the end values absolute, and GoKit sets these properties by
			// name. Renaming Progress or SymbolsCollected would break the tween.
			FloatTweenProperty progressTween = new FloatTweenProperty ("Progress", m_nextProgress, false);
			IntTweenProperty symbolsCollectedTween = new IntTweenProperty ("SymbolsCollected", m_nextNumOfSymbolsCollected, false);                            
			config.addTweenProperty (progressTween);
			config.addTweenProperty (symbolsCollectedTween);
			// The tween runs for half of BAR_GROWING_ANIMATION_DURATION, which is 0.75 s at the
			// default of 1.5.
			GoTween tween = new GoTween (this, BAR_GROWING_ANIMATION_DURATION  * 0.5f, config, (tw) => {
			});

			flow.insert (0f, tween);
			// Clears the busy flag and takes the pending callbacks before running onComplete. If
			// onComplete calls in again, it starts a fresh tween instead of joining the list
			// already taken. The callbacks taken here then start one more tween.
			flow.setOnCompleteHandler ((t) => {
				m_isAnimated = false;
				Action pending = m_pendingOnComplete;
				m_pendingOnComplete = null;
				if (onComplete!=null) {
					onComplete();
				}
				if (pending != null) {
					tryStartingGrowingAnimtion(pending);
				}
			});

			flow.play();
		}

		/// <summary>
		/// For each collected symbol, sends a particle to the reward icon and attaches a burst
		/// effect just in front of the symbol, parented to it.
		/// </summary>
		private void collectedSymbolsParticlesAnimation(List<Symbol> symbolsList) {
			foreach (Symbol symbol in symbolsList) {
				GameObject imageToShoot = Instantiate(m_ParticleToShootPrefab) as GameObject;
				shootItem(symbol.transform, imageToShoot, m_RewardTypeIcon.transform.position, SHOOT_TO_BAR_ANIMATION_DURATION);

				GameObject effectOnSymbol = Instantiate(m_EffectOnSymbolPrefab) as GameObject;
				effectOnSymbol.transform.position = symbol.transform.position + new Vector3(0, 0, -0.5f);
				effectOnSymbol.transform.parent = symbol.transform;

			}
		}

		/// <summary>
		/// The item stays hidden until the tween starts. Its init handler then places it at the
		/// parent symbol, 4 units nearer on z, and shows it. At the end, particle systems are
		/// detached and stopped so their trails can fade out. Other objects are destroyed. A
		/// parallel tween shrinks the item to 0.4 over the same duration.
		/// </summary>
		private void shootItem(Transform parent, GameObject itemToShoot, Vector3 target, float duration, bool isParticleSystem = true) {
			itemToShoot.SetActive (false);
			itemToShoot.transform.parent = parent;
			GoTween tween = itemToShoot.transform.positionTo (duration, target);
			tween.easeType = GoEaseType.SineIn;
			tween.setOnInitHandler ((tween2) => {
				Transform trns = ((GoTween)tween2).target as Transform;
				trns.position = trns.parent.position + new Vector3 (0, 0, -4);
				trns.gameObject.SetActive(true);
			});
			tween.setOnCompleteHandler ((tween2) => {
				Transform trns = ((GoTween)tween2).target as Transform;
				GameObject target_gameObject = trns.gameObject;
				if(isParticleSystem){
					ParticleSystem[] pss = target_gameObject.GetComponentsInChildren<ParticleSystem>() ;
					foreach(ParticleSystem ps in pss){
						ps.transform.parent = null ;
						ps.Stop ();
					}
				}else
					DestroyImmediate(target_gameObject);
			});
            Go.addTween(tween);
            Go.addTween(itemToShoot.transform.scaleTo(duration, 0.4f));
		}
	}

    /// <summary>
    /// Typed as a CHALLENGE_EXPERIENCE side-experience result. The constructor sets only the
    /// completion flag, the type, the reward, the accumulated count and the target.
    /// </summary>
    public class ChallengeResultData : ISideExperienceResultData {
		private OddsData.SYMBOLS m_symbolToCollect;
		private int m_numOfAppearances;
		private int m_currentNumOfAppearances;
		private bool m_isChallengeComplete;
		public int accumulated;
		public ChallengeResultData(bool isChallengeComplete, eChallengeType challengeType, long reward, int accumulated, int target) {
			this.challengeType = challengeType;
			this.m_isChallengeComplete = isChallengeComplete;
			this.reward = reward;
			this.accumulated = accumulated;
			this.target = target;
		}

		public long reward {
			get;
			private set;
		}

		public eChallengeType challengeType{
			get;
			private set;
		}

		public int target{
			get;
			private set;
		}

		public SideExperienceDataType type {
			get {
				return SideExperienceDataType.CHALLENGE_EXPERIENCE;
			}
		}

		public bool IsChallengeComplete {
			get {
				return m_isChallengeComplete;
			}
		}

		public OddsData.SYMBOLS symbolToCollect {
			get {
				return m_symbolToCollect;
			}
		}
    }
}

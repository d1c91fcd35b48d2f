/*
 * Keeps the consecutive-wins count and its bar: a fraction shown by a ProgressBar and a
 * collected/target text. initiateProgress sets the target and zeroes the count, and AddProgress
 * tweens the bar and count one step up. playDrainingAnimation tweens the bar back to zero and
 * resets the count. The tweens act on the Progress and ConsecutiveWinsCollected properties by
 * name, so their setters are where the display changes. Animations registered for a given count
 * are spawned when that count is reached and destroyed on draining.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


namespace MelriRia 
{
	public class ConsecutiveWinsProgressBar : MonoBehaviour 
   {
   		public GameObject m_ProgressTextObject = null; 
   		public tk2dUIItem instructionButton;
   		public ProgressBar progressBar;
   		public float m_progress;
   
   		public List<AudioClip> progressBarSounds = new List<AudioClip>();
   
   		public float SHOOT_TO_BAR_ANIMATION_DURATION = 1.0f;
   		public float BAR_GROWING_ANIMATION_DURATION = 1.5f;
   
   		private bool m_isUIEnable = true;
   		private ITextComponent m_ProgressText = null;
   		private float m_nextProgress;
   		/// <summary>
   		/// Target count set by initiateProgress; it is the divisor for every fraction.
   		/// </summary>
   		private int m_numConsecutiveWinsCollect;
   		private int m_numConsecutiveWinsCollected;
   		/// <summary>
   		/// Count the current growing tween is heading to, read again in its completion handler.
   		/// </summary>
   		private int m_nextConsecutiveWinsCollected;
   		/// <summary>
   		/// Set while a growing tween runs; further growth requests are dropped until it ends.
   		/// </summary>
   		private bool m_isAnimated;
   		/// <summary>
   		/// Maps a reached count to an animation prefab to instantiate at that count.
   		/// </summary>
   		private Dictionary<int, GameObject> progressAnimations;
		/// <summary>
		/// Instances spawned from progressAnimations, destroyed when the bar drains.
		/// </summary>
		private List<GameObject> objectsToDestroy;

   		private Vector3 m_originalProgressBarParticlePosition;

   		public bool IsUIEnable 
        {
   			set 
   			{
   				m_isUIEnable = value;
   			}
   			get 
   			{
   				return m_isUIEnable;
   			}
   		}

   		/// <summary>
   		/// Forwards the fraction straight to the bar; a tween drives it between steps.
   		/// </summary>
   		public float Progress
      {
   			set 
   			{
   				m_progress = value;
   				if (m_progress <= 1)
               {
   				}
   				progressBar.progress = m_progress;
   			}
   			get 
   			{
   				return m_progress;
   			}
   		}

   		/// <summary>
   		/// Updates the text as collected/target, for example 3/5. The growing tween moves it
   		/// through whole numbers.
   		/// </summary>
   		public int ConsecutiveWinsCollected
      {
   			set
      {
   				m_numConsecutiveWinsCollected = value;
   
   				if (m_ProgressText != null)
               {
   					m_ProgressText.text = string.Format("{0}/{1}", m_numConsecutiveWinsCollected, m_numConsecutiveWinsCollect);
   				}
   			}
   			get
      {
   				return m_numConsecutiveWinsCollected;
   			}
   		}
   
        /// <summary>
        /// The collections are created here, so AddAnimationProgress and the tweens must not run
        /// before Awake. The text is looked up through the ITextComponent interface on the given
        /// object.
        /// </summary>
        private void Awake()
        {
        	progressAnimations = new Dictionary<int, GameObject>();
			objectsToDestroy = new List<GameObject>();

            if (m_ProgressTextObject != null)
            {
                m_ProgressText = (ITextComponent)m_ProgressTextObject.GetComponent(typeof(ITextComponent));
            }
        }

   		private void OnClickInstructionButton()
   		{
   			if(m_isUIEnable)
   			{
   			}
   		}
   
   		/// <summary>
   		/// The target should be positive, since it divides the count here and in AddProgress. The
   		/// bar and text start at 0 of target.
   		/// </summary>
   		public void initiateProgress(int target)
   		{
   			m_numConsecutiveWinsCollect = target;
   			m_numConsecutiveWinsCollected = 0;
   
   			Progress = (float)m_numConsecutiveWinsCollected / target;
   			ConsecutiveWinsCollected = m_numConsecutiveWinsCollected;
   		}

		/// <summary>
		/// Dictionary.Add throws if an animation is already registered for the same count.
		/// </summary>
		public void AddAnimationProgress(int progress, GameObject animation)
		{
			progressAnimations.Add(progress, animation);
		}

   		/// <summary>
   		/// Moves one step up: with 2 of 5 collected, the next count is 3 and the next fraction is
   		/// 0.6.
   		/// </summary>
   		public void AddProgress(Action onComplete)
        {
            m_nextConsecutiveWinsCollected = m_numConsecutiveWinsCollected + 1;
            m_nextProgress = (float)m_nextConsecutiveWinsCollected / m_numConsecutiveWinsCollect;

            tryStartingGrowingAnimtion(() => {
					if(onComplete != null)
					{
						onComplete();
					}
				});
        }

   		/// <summary>
   		/// A call while a tween runs returns at once, and its onComplete is never invoked.
   		/// Otherwise one tween over half of BAR_GROWING_ANIMATION_DURATION (0.75 s by default)
   		/// moves Progress and ConsecutiveWinsCollected to the next values together. It also plays a
   		/// random bar sound if any are set.
   		/// </summary>
   		public void tryStartingGrowingAnimtion(Action onComplete)
   		{
			if (m_isAnimated)
            {
   				return;
   			}
   
   			m_isAnimated = true;
   
   			if (progressBarSounds.Count > 0)
            {
   				SoundManager.sharedManager().playEffect(progressBarSounds[UnityEngine.Random.Range(0, progressBarSounds.Count)], null);
   			}
   
   			GoTweenFlow flow = new GoTweenFlow();
   
   			GoTweenConfig progressBarGrowingConfig = new GoTweenConfig();
   			FloatTweenProperty progressBarFillingProperty = new FloatTweenProperty("Progress", m_nextProgress);
   			IntTweenProperty numSymbolsCollectedProperty = new IntTweenProperty("ConsecutiveWinsCollected", m_nextConsecutiveWinsCollected);
   			progressBarGrowingConfig.addTweenProperty(progressBarFillingProperty);
   			progressBarGrowingConfig.addTweenProperty(numSymbolsCollectedProperty);
   			GoTween progressBarGrowingTween = new GoTween(this, BAR_GROWING_ANIMATION_DURATION * 0.5f, progressBarGrowingConfig, delegate(AbstractGoTween tween)
   			{
   			} );
   
   			flow.insert(0, progressBarGrowingTween);
   
   			// setup the complete handler
   			flow.setOnCompleteHandler((AbstractGoTween t) =>
   			{
				// Spawns the animation registered for the count just reached and keeps it for
				// playDrainingAnimation to destroy.
				if(progressAnimations.ContainsKey(m_nextConsecutiveWinsCollected))
				{
					GameObject animation = GameObject.Instantiate(progressAnimations[m_nextConsecutiveWinsCollected]);
					objectsToDestroy.Add(animation);
				}

				// Cleared before onComplete, so a follow-up step started from the callback is not
				// dropped.
				m_isAnimated = false;

				if(onComplete != null)
				{
					onComplete();
				}
   			});

			flow.play();
   		}
   
		/// <summary>
		/// Spawned step animations are destroyed first. The bar then tweens to 0 over a third of
		/// BAR_GROWING_ANIMATION_DURATION (0.5 s by default), and the count is set to 0 when the
		/// second tween completes. onComplete runs when the whole flow ends.
		/// </summary>
		public void playDrainingAnimation(Action onComplete) {

			foreach(GameObject go in objectsToDestroy) 
			{
				GameObject.Destroy(go);
			}
			objectsToDestroy.Clear();

   			int count = 1;
   			GoTweenFlow flow = new GoTweenFlow();
   			float tweenTime = BAR_GROWING_ANIMATION_DURATION / 3.0f;

			GoTweenConfig progressFillingConfig = new GoTweenConfig();
   			FloatTweenProperty progressFillingProperty = new FloatTweenProperty("Progress", 0);
   			progressFillingConfig.addTweenProperty(progressFillingProperty);
   			GoTween progressFillingTween = new GoTween(this, tweenTime * count, progressFillingConfig, null);
   
   			GoTweenConfig numSymbolsCollectedConfig = new GoTweenConfig();
   			IntTweenProperty numSymbolsCollectedProperty = new IntTweenProperty("SymbolsCollected", 0);
   			numSymbolsCollectedConfig.addTweenProperty(numSymbolsCollectedProperty);
   			GoTween numSymbolsCollectedTween = new GoTween(this, tweenTime * count, numSymbolsCollectedConfig, delegate(AbstractGoTween tween)
   			{
   				ConsecutiveWinsCollected = 0;
   			} );
   
   			flow.insert(0, progressFillingTween);
   			flow.insert(0, numSymbolsCollectedTween);

   			// setup the complete handler
   			flow.setOnCompleteHandler(delegate(AbstractGoTween tween)
   			{
   				if(onComplete != null)
   				{
   					onComplete();
   				}

   			} );

   			flow.play();
   		}
   	}
}

/*
 * Drives a three-item wild multiplier reel. From spin start it steps a highlight around the three
 * reel sprites in a loop. At spin end it halts that loop and keeps stepping until the highlight
 * sits on the sprite for the win's multiplier. It then plays a star burst there and, for
 * multipliers above one, turns each winning symbol into a multiplier object before calling
 * onComplete. Two flags connect the looping coroutine with the spin-end coroutine:
 * m_ShouldAnimateWildReel keeps the loop going, and m_WildReelRunning reports that a step may
 * still be playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace MelriRia
{
	public class RedRidingHoodWildMultiplierAnimationController : MonoBehaviour, IWildMultiplierSideExperienceAnimationController
	{
		[SerializeField] private GameObject m_DoubleWildMultiplierPrefab;
		[SerializeField] private GameObject m_TripleWildMultiplierPrefab;
		[SerializeField] private GameObject m_GlareSpritePrefab;
		[SerializeField] private tk2dSprite m_ReelWildSpriteX1;
		[SerializeField] private tk2dSprite m_ReelWildSpriteX2;
		[SerializeField] private tk2dSprite m_ReelWildSpriteX3;
		[SerializeField] private SpritesHolder m_ReelStopHighLigtPrefab;
		[SerializeField] private AudioClip m_TransformSound;
		[SerializeField] private AudioClip m_ReelStopSound;

		/// <summary>
		/// Duration of each half of one step, so one full step takes 0.1 s and a whole round of
		/// three sprites takes 0.3 s.
		/// </summary>
		private static readonly float WILD_REEL_ITERATION_TIME = 0.05f;
        private static readonly int REEL_SIZE = 3;

        private MachineSettings m_MachineSettings;
        private tk2dSprite[] m_ReelWildSprites;

		#region Member variables for event-based interactions

        private bool m_ShouldAnimateWildReel = false;
        /// <summary>
        /// Index of the highlighted sprite in m_ReelWildSprites, advanced one position per step and
        /// wrapping through 0, 1, 2; shared by every step and by the stop logic.
        /// </summary>
        private int m_WildReelIndex;

        private bool m_WildReelRunning = false;

		#endregion
	
		#region object life cycle
		private void Awake()
		{
            // Stored in descending order so index 0 is the x3 sprite, matching
            // wildReelIndexForMultiplier.
            m_ReelWildSprites = new tk2dSprite[REEL_SIZE];
            m_ReelWildSprites[0] = m_ReelWildSpriteX3;
            m_ReelWildSprites[1] = m_ReelWildSpriteX2;
            m_ReelWildSprites[2] = m_ReelWildSpriteX1;
		}
		#endregion
	
		#region IWildMultiplierSideExperienceAnimationController
        public void SetMachineSettings(MachineSettings settings)
        {
            m_MachineSettings = settings;
        }

		/// <summary>
		/// Method will be called by ReelGame as a response of SPIN_RESULT_DONE event
		/// </summary>
		public void OnSpinEndEvent(WildMultiplierSideExperienceWin win, Action onComplete)
		{
			StartCoroutine(mainAnimation(win, onComplete));
		}

		public void OnSpinStartEvent()
		{
            StartCoroutine(wildReelAnimation());
		}
		#endregion

		#region Event handlers

		/// <summary>
		/// We'll play transform animation (jackpot-like animation)
		/// </summary>
		private IEnumerator mainAnimation(WildMultiplierSideExperienceWin win, Action onComplete)
		{
            // Asks the loop to leave after its current step. The wait below then lets that step
            // finish, so two steps never tween the same sprites at once. If the loop was never
            // started, the running flag is already false and the wait is skipped.
            m_ShouldAnimateWildReel = false;
			// waiting for transformation to finish
			while (m_WildReelRunning) {
				yield return new WaitForEndOfFrame();
			}

			// an additional animation to stop on top's wild reel item
			yield return StartCoroutine(wildReelAnimationStop(wildReelIndexForMultiplier(win.sharedMultiplier)));

			// A multiplier of 1 or less stops at the x1 sprite and skips the symbol
			// transformation.
			if (win.sharedMultiplier > 1)
			{
				yield return StartCoroutine(transformAnimation(win));
			}

			// The highlight burst started by the stop coroutine is not awaited, so this can run
			// while the burst is still playing.
			onComplete();
		}

        private int wildReelIndexForMultiplier(long multiplier)
        {
            // Maps 3 to 0, 2 to 1, and every other value, including 0 or below, to 2.
            switch (multiplier)
            {
                case 3:
                    return 0;
                case 2:
                    return 1;
                default:
                    return 2;
            }
        }

		private IEnumerator wildReelAnimation()
		{
			// Prevents a second concurrent loop if spin start fires while one is already running;
			// this flag is also what mainAnimation clears to end the loop.
			if (!m_ShouldAnimateWildReel) {
				
				m_ShouldAnimateWildReel = true;
				
				while (m_ShouldAnimateWildReel) {

					// Set before each step so mainAnimation keeps waiting until the step in
					// progress completes.
					m_WildReelRunning = true;
					yield return StartCoroutine (wildReelIterationAnimation ());
				}
				
				m_WildReelRunning = false;
			}
			yield return null;
		}

		private IEnumerator wildReelIterationAnimation()
		{
			// not the most efficient way to define a tween
			GoTweenConfig color_white_config = new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", Color.white, false));
			GoTweenConfig color_gray_config = new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", Color.gray, false));
			color_white_config.easeType = GoEaseType.SineInOut;
			color_gray_config.easeType = GoEaseType.SineInOut;

			// First half of a step: the next sprite grows to 1.2 and turns white while the current
			// one returns to 1 and turns gray, both over WILD_REEL_ITERATION_TIME.
			GoTweenFlow tween_group = new GoTweenFlow();

			int next_index = (m_WildReelIndex + 1) % REEL_SIZE;
            GoTween scale_tween = m_ReelWildSprites[next_index].transform.scaleTo(WILD_REEL_ITERATION_TIME, 1.2f);
            scale_tween.easeType = GoEaseType.SineInOut;
            tween_group.insert(0, scale_tween);
			tween_group.insert(0, new GoTween( m_ReelWildSprites[next_index], WILD_REEL_ITERATION_TIME, color_white_config, (AbstractGoTween t)=>{} ));

			scale_tween = m_ReelWildSprites[m_WildReelIndex].transform.scaleTo(WILD_REEL_ITERATION_TIME, 1f);
            scale_tween.easeType = GoEaseType.SineInOut;
			tween_group.insert(0, scale_tween);
			tween_group.insert(0, new GoTween( m_ReelWildSprites[m_WildReelIndex], WILD_REEL_ITERATION_TIME, color_gray_config, (AbstractGoTween t)=>{} ));

			tween_group.play();

			yield return StartCoroutine(tween_group.waitForCompletion());
			tween_group.destroy();
			// The index advances once the first half finishes. For example, from 2 the new index
			// is 0, and the sprite after it, 1, is the one the second half resets.
			m_WildReelIndex = next_index;
			next_index = (m_WildReelIndex + 1) % REEL_SIZE;

			// Second half: the new current sprite is held at 1.2 and white while the following one
			// is forced to 1 and gray.
			tween_group = new GoTweenFlow();

            scale_tween = m_ReelWildSprites[next_index].transform.scaleTo(WILD_REEL_ITERATION_TIME, 1f);
            scale_tween.easeType = GoEaseType.SineInOut;
            tween_group.insert(0, scale_tween);
			tween_group.insert(0, new GoTween( m_ReelWildSprites[next_index], WILD_REEL_ITERATION_TIME, color_gray_config, (AbstractGoTween t)=>{} ));

			scale_tween = m_ReelWildSprites[m_WildReelIndex].transform.scaleTo(WILD_REEL_ITERATION_TIME, 1.2f);
            scale_tween.easeType = GoEaseType.SineInOut;
			tween_group.insert(0, scale_tween);
			tween_group.insert(0, new GoTween( m_ReelWildSprites[m_WildReelIndex], WILD_REEL_ITERATION_TIME, color_white_config, (AbstractGoTween t)=>{} ));

			tween_group.play();

			yield return StartCoroutine(tween_group.waitForCompletion());
		}

		private IEnumerator wildReelAnimationStop(int target_reel_index)
		{
			// The index cycles through three values, so reaching any target takes at most two
			// extra steps. For example, going from 1 to target 0 runs the steps 1, 2, 0 and takes
			// 0.2 s.
			while(m_WildReelIndex != target_reel_index)
			{
				yield return StartCoroutine(wildReelIterationAnimation());
			}

			// Started without yielding, so the caller continues at once while the highlight plays.
			StartCoroutine(reelHighLightAnimation(target_reel_index));

			yield return null;
		}

		private IEnumerator reelHighLightAnimation(int target_reel_index)
		{
			SpritesHolder highlight_object = Instantiate(m_ReelStopHighLigtPrefab) as SpritesHolder;
			// Passing false keeps the prefab's local position, now relative to the sprite's
			// container.
			highlight_object.transform.SetParent(m_ReelWildSprites[target_reel_index].transform.parent, false);
			
			tk2dSprite glowStar = highlight_object.sprites [0];
			tk2dSprite yellowTwinkleRenderer = highlight_object.sprites [1];
			
			// Both sprites start fully transparent. The glow fades up and then down over one
			// second while rotating by -90 degrees around z relative to its rotation. The twinkle
			// waits 0.75 s, fades in, holds 0.2 s and fades out, ending at about 1.41 s.
			glowStar.color = new Color (1,1,1,0);
			GoTweenFlow glowStarTweenFlow = new GoTweenFlow ();
			glowStarTweenFlow.insert (0f, glowStar.Fade (0.5f, 0.7f));
			glowStarTweenFlow.insert (0.5f, glowStar.Fade (0.5f, 0f));
			glowStarTweenFlow.insert( 0f, glowStar.gameObject.transform.localRotationTo(1f, new Vector3(0.0f, 0f, -90f), true)); 
						
			yellowTwinkleRenderer.color = new Color(1,1,1,0);
			GoTweenChain twinkleChain = new GoTweenChain ();
			twinkleChain.appendDelay(0.75f);
			twinkleChain.append (yellowTwinkleRenderer.Fade (0.23f, 1f));
			twinkleChain.appendDelay(0.2f);
			twinkleChain.append (yellowTwinkleRenderer.Fade (0.23f, 0f));
			
			glowStarTweenFlow.play ();
			twinkleChain.play ();
			
			SoundManager.sharedManager ().playEffect (m_ReelStopSound);
			
			yield return StartCoroutine(twinkleChain.waitForCompletion());
			
			// After the twinkle ends, the object is kept until its first particle system has no
			// live particles, so emitted particles are not cut off by the Destroy.
			while (highlight_object.particles[0].particleCount > 0) {
				yield return new WaitForEndOfFrame();
			}
			
			Destroy (highlight_object.gameObject);
		}
		#endregion // event handlers

		#region Transform animation

		/// <summary>
		/// Creates wild multiplier moving from symbols into wild multiplier object
		/// </summary>
		private IEnumerator transformAnimation(WildMultiplierSideExperienceWin win)
		{
			// With no winning symbols, both tween phases are skipped and only the scale reset
			// below runs.
			if (win.getSymbolsSideExperienceData().Count > 0)
			{
				GoTweenFlow tweensCenter = new GoTweenFlow();
				foreach (WildMultiplierSideExperienceSymbolData symbolData in win.getSymbolsSideExperienceData())
				{
					// Each symbol collapses to zero scale over 0.5 s. Meanwhile a glare spawned at
					// its position fades out and grows to 1.5 scale over one second; the glare
					// tweens play on their own and are not waited on.
					GoTween scaleSymbol = symbolData.symbol.gameObject.transform.scaleTo( 0.5f, new Vector3(0f, 0f, 1f));
					scaleSymbol.easeType = GoEaseType.BackIn;
					
					GameObject glow = Instantiate(m_GlareSpritePrefab) as GameObject;
					symbolData.reelObject.addReelObject (glow);
					glow.transform.position = symbolData.symbol.gameObject.transform.position;
					GoTweenFlow groupGlowTweens = new GoTweenFlow ();
					GoTween glowFade = glow.GetComponent<tk2dSprite> ().Fade (1, 0f );
					GoTween glowScale = glow.transform.scaleTo (1, 1.5f);
					groupGlowTweens.insert (0f, glowFade).insert (0f, glowScale);
					groupGlowTweens.play ();
					tweensCenter.insert(0f, scaleSymbol);
					SoundManager.sharedManager().playEffect(m_TransformSound);
				}
				
				tweensCenter.play();

				// waiting for symbols scaling
				yield return StartCoroutine(tweensCenter.waitForCompletion());

				tweensCenter.destroy();

				// now move transformed symbols and grow them into wild multiplier object
				tweensCenter = new GoTweenFlow();
				foreach (WildMultiplierSideExperienceSymbolData symbolData in win.getSymbolsSideExperienceData())
				{
                    GameObject obj;
					// Exactly 2 selects the double prefab, and any other multiplier reaching here,
					// 3 or above, gets the triple prefab.
					if (win.sharedMultiplier == 2)
                    {
						obj = Instantiate(m_DoubleWildMultiplierPrefab) as GameObject;
                    }
                    else
                    {
						obj = Instantiate(m_TripleWildMultiplierPrefab) as GameObject;
                    }
					symbolData.reelObject.addReelObject(obj);

					obj.transform.position = symbolData.symbol.gameObject.transform.position;
					// Starts at zero scale and grows to full size over 0.5 s at each symbol's
					// position.
					obj.transform.localScale = new Vector3(0f, 0f, 1f);

					GoTween scaleObj = obj.transform.scaleTo( 0.5f, Vector3.one);
					scaleObj.easeType = GoEaseType.BackOut;
					tweensCenter.insert(0f, scaleObj);
				}

				tweensCenter.play();
				
				// waiting for wild multiplier object to be built
				yield return StartCoroutine(tweensCenter.waitForCompletion());

			}

			// Restores every symbol to full scale, since the first phase left them at zero.
			foreach (WildMultiplierSideExperienceSymbolData symbolData in win.getSymbolsSideExperienceData())
			{
				symbolData.symbol.gameObject.transform.localScale = Vector3.one;
			}

			yield return null;
		}

		#endregion // Transform animation

	}

}

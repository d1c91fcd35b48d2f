/*
 * Drives the in-game challenge progress widget: a rotating fill mask, three milestone stars and a
 * collected/needed label. Create shows the stored progress without animation and picks the
 * challenge icon. For each win, AnimateProgress flies particles from the winning symbols, then
 * steps the fill segment by segment from the old total to the new one, popping a star at each
 * milestone crossed. Each segment runs from the previous milestone to the next, and
 * m_CurrentAccumulated records where the last animation ended.
 */
using SmartLocalization;
using System.Collections;
using UnityEngine;

namespace MelriRia
{
	public class PandaChallengeProgressBarAnimator : MonoBehaviour, IChallengeProgressBarAnimator
	{
		private ChallengeConstructorData m_ChallengeData;
		private MachineSettings m_MachineSettings;
		private int m_CurrentAccumulated;
		public int currentAccumlated { get { return m_CurrentAccumulated; } }
		
		/// <summary>
		/// Rich-text label: progress within the current segment, then that segment's size inside a
		/// colour tag.
		/// </summary>
		private static readonly string ACCUMULATION_BASE_STRING = "{0}/<#b2e33e>{1}</color>";

		[SerializeField] private GameObject m_FillMask;
		[SerializeField] private GameObject m_BarContainer;
		[SerializeField] private tk2dSprite m_ChallengeTypeSprite;
		[SerializeField] private tk2dSprite m_FillSprite;
		[SerializeField] private ParticleSystem m_GainParticles;
		[SerializeField] private GameObject m_ShootParticlesTarget;

		[SerializeField] private tk2dSprite m_Star1;
		[SerializeField] private tk2dSprite m_Star2;
		[SerializeField] private tk2dSprite m_Star3;

		[SerializeField] private ParticleSystem m_starOneParticleSystem;
		[SerializeField] private ParticleSystem m_starTwoParticleSystem;
		[SerializeField] private ParticleSystem m_starThreeParticleSystem;

		[SerializeField] private GameObject m_ParticleToShootPrefab;
		[SerializeField] private GameObject m_ParticleBurstPrefab;

		[SerializeField] private GameObject m_CollectTextIndicationObject;
		private ITextComponent m_CollectTextIndication;

		[SerializeField] private AudioClip clickSound;
		

		private int m_AccumulatedIndex;


		public void Create(ChallengeConstructorData data, MachineSettings machine_settings)
		{
			m_AccumulatedIndex = 0;
			m_MachineSettings = machine_settings;
			m_ChallengeData = data;

			m_CurrentAccumulated = data.accumulated;

			m_CollectTextIndication = (ITextComponent)m_CollectTextIndicationObject.GetComponent(typeof(ITextComponent));


			// Once the last milestone is reached only the raw total is shown; otherwise e.g.
			// milestones 10, 25, 50 with 30 accumulated give previous 25 and current index 2, so
			// the label reads 5 of 25.
			if(currentAccumlated >= m_ChallengeData.targetMilestones[m_ChallengeData.targetMilestones.Length-1].target)
			{
				m_CollectTextIndication.text = currentAccumlated.ToString();
			}
			else
			{
				int previous_target = getPreviousTarget(currentAccumlated);
				m_CollectTextIndication.text = string.Format(ACCUMULATION_BASE_STRING,
				                                             currentAccumlated - previous_target,
				                                             m_ChallengeData.targetMilestones[getCurrentTargetIndex(currentAccumlated)].target - previous_target);
			}

			switch (data.ChallengeType)
			{
			case eChallengeType.WINNING_SPINS_CHALLENGE:
				m_ChallengeTypeSprite.SetSprite("challenge_wins");
				break;
				
			case eChallengeType.WINNING_STREAKS_CHALLENGE:
				m_ChallengeTypeSprite.SetSprite("challenge_winstreak");
				break;
				
			case eChallengeType.WIN_WITH_WILD_CHALLENGE:
				m_ChallengeTypeSprite.SetSprite("challenge_winwild");
				break;
				
			case eChallengeType.SYMBOL_COLLECTION_CHALLENGE:
				
				// Symbol challenges hide the icon sprite's renderer and show a machine-specific
				// Symbol instance under it instead, at 0.6 scale and z -4.5; symbol kinds outside
				// the four cases keep the prefab's own sprite.
				m_ChallengeTypeSprite.GetComponent<Renderer>().enabled = false;
				
				GameObject symbolPrefab = ResourceManager.sharedManager.LoadPrefab("Symbol", machine_settings.MACHINE_TAG);
				Symbol symbol = GameObject.Instantiate(symbolPrefab).GetComponent<Symbol>();
				
				symbol.transform.SetParent(m_ChallengeTypeSprite.transform, false);
				symbol.transform.localPosition = new Vector3(0, 0, -4.5f);
				symbol.transform.localScale = new Vector3(0.6f, 0.6f, 1);
				
				switch (data.symbolToCollect)
				{
				case OddsData.SYMBOLS.SCATTER:
					symbol.sprite.SetSprite("scatter");
					break;
					
				case OddsData.SYMBOLS.WILD:
					symbol.sprite.SetSprite(machine_settings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(OddsData.SYMBOLS.WILD)[0]);
					break;
					
				case OddsData.SYMBOLS.JACKPOT:
					symbol.sprite.SetSprite("jackpot");
					break;
					
				case OddsData.SYMBOLS.BONUS:
					symbol.sprite.SetSprite("bonus");
					break;
				}
				break;
			}

			if(m_CurrentAccumulated >= m_ChallengeData.targetMilestones[m_ChallengeData.targetMilestones.Length-1].target)
			{
				m_FillMask.transform.rotation = Quaternion.Euler(0, 0, 70f);

				for(int i = 0; i < m_ChallengeData.targetMilestones.Length; i++)
				{
					tk2dSprite star = getStarSpriteFromTargetIndex(i);
					star.gameObject.SetActive(true);
				}


			}

			else
			{
				int previous_target = getPreviousTarget(m_CurrentAccumulated);
				int current_target_index = getCurrentTargetIndex(m_CurrentAccumulated);
				
				// Stars for milestones already passed are shown; e.g. current index 2 shows stars
				// one and two.
				for(int i = 0; i < current_target_index; i++)
				{
					tk2dSprite star = getStarSpriteFromTargetIndex(i);
					star.gameObject.SetActive(true);
				}
				
				// Fill shows progress within the current segment only: 5 of 25 maps to -70 + 0.2 ×
				// 140 = -42 degrees.
				m_FillMask.transform.rotation = Quaternion.Euler(0, 0, rotationFromProgress(m_CurrentAccumulated - previous_target,
				                                                                            m_ChallengeData.targetMilestones[current_target_index].target - previous_target));
			}
		}
		
		public IEnumerator AnimateProgress(ChallengeWin win, bool stopSpinPressed)
		{
			if(win.GetSymbolsChallengeData().Count > 0)
			{
				// Pressing stop halves both the stagger and the flight time; e.g. three symbols
				// normally start at 0, 0.2 and 0.4 s and the flow ends at 0.9 s.
				float shoot_delay = stopSpinPressed ? 0.1f : 0.2f;
				float shoot_travel = stopSpinPressed ? 0.25f : 0.5f;
				
				GoTweenFlow particles_tweens = new GoTweenFlow();
				
				int counter = 0;
				foreach (IChallengeSymbolData symbolData in win.GetSymbolsChallengeData())
				{
					GameObject particle_shoot_effect = GameObject.Instantiate(m_ParticleToShootPrefab);
					particle_shoot_effect.transform.SetParent(m_ShootParticlesTarget.transform, false);
					// Placed at the symbol's world x and y, then tweened to local zero, onto the
					// shoot target's origin.
					particle_shoot_effect.transform.position = new Vector3(symbolData.Symbol.transform.position.x, symbolData.Symbol.transform.position.y, 0);
					
					var shootTween = particle_shoot_effect.transform.localPositionTo(shoot_travel, Vector3.zero);
					shootTween.easeType = GoEaseType.SineIn;
					// On arrival the trail's particles are destroyed through its
					// OneTimeParticleTrail.
					shootTween.setOnCompleteHandler(t =>(((GoTween)t).target as Transform).GetComponent<OneTimeParticleTrail>().DestroyParticles());
					
					particles_tweens.insert(shoot_delay * counter, shootTween);
					particles_tweens.insert(shoot_delay * counter, particle_shoot_effect.transform.scaleTo(shoot_travel, 0.4f));
					
					++counter;
				}
				
				m_GainParticles.Play();
				
				particles_tweens.play();
				yield return StartCoroutine(particles_tweens.waitForCompletion());
				
				m_GainParticles.Stop();
			}
			
			// Index of the milestone the new total is heading toward, or 2 once all are reached;
			// the loop walks every segment from the old total's index up to this one.
			int target_index = getCurrentTargetIndex(win.accumulated); // geting the challenge for the one that is being progressed;
			
			int previous_target = getPreviousTarget(m_CurrentAccumulated);
			int current_target_index = getCurrentTargetIndex(m_CurrentAccumulated);
			
			while (current_target_index <= target_index)
			{
				//current target index = 0 means star one
				//current target index = 1 means star two
				//current target index = 2 means star three
				int current_target = m_ChallengeData.targetMilestones[current_target_index].target; 
				
				if(win.accumulated >= m_ChallengeData.targetMilestones[m_ChallengeData.targetMilestones.Length-1].target)
				{
					m_CollectTextIndication.text = win.accumulated.ToString();
				}
				else
				{
					int collectedValue =0;
					
					// The label caps progress at the segment size, so a segment passed entirely
					// reads full.
					if( win.accumulated - previous_target >= current_target - previous_target)
					{
						collectedValue = current_target - previous_target;
					}
					else
					{
						collectedValue = win.accumulated - previous_target;
					}
					
					m_CollectTextIndication.text = string.Format(ACCUMULATION_BASE_STRING, collectedValue, current_target - previous_target);
				}

				// The ratio is clamped in rotationFromProgress, so overshooting the segment just
				// fills the bar.
				yield return StartCoroutine(fillAnimation(win.accumulated - previous_target, current_target - previous_target));
				
				// A star pops only for a milestone this win crossed; e.g. milestones 10, 25, 50,
				// going from 8 to 30 pops stars one and two and leaves the bar at 5 of 25.
				if (m_CurrentAccumulated < current_target && win.accumulated >= current_target)
				{
					yield return StartCoroutine(starAnimation(current_target_index));
					
					if (current_target_index < target_index)
					{
						previous_target = current_target;
						// Snapping back to -70 empties the bar for the next segment.
						m_FillMask.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -70));
					}
					
					// Landing exactly on a milestone ends the walk; before the last milestone the
					// bar has just been emptied for the next segment.
					if (win.accumulated == current_target)
					{
						break;
					}
				}
				
				current_target_index += 1;
			}
			
			m_CurrentAccumulated = win.accumulated;
		}
		
		
		private IEnumerator starAnimation(int target_index)
		{
			
			tk2dSprite star_sprite = getStarSpriteFromTargetIndex(target_index);
			
			star_sprite.gameObject.SetActive(true);
			// The star grows from nothing with an elastic ease over 0.5 s while a burst prefab
			// instance is parented under it.
			star_sprite.transform.localScale = Vector3.zero;
			
			var scaleTween = star_sprite.transform.scaleTo(0.5f, 1);
			scaleTween.easeType = GoEaseType.ElasticOut;
			Go.addTween(scaleTween);
			
			GameObject particleBurst = GameObject.Instantiate(m_ParticleBurstPrefab);
			particleBurst.transform.SetParent(star_sprite.transform, false);
			
			yield return StartCoroutine(scaleTween.waitForCompletion());
				
			// Once grown, the star's own particle system plays, followed by a 0.3 s hold.
			if(star_sprite == m_Star1)
			{
				m_starOneParticleSystem.Play();
			}
			else if(star_sprite == m_Star2)
			{
				m_starTwoParticleSystem.Play();
			}
			else if(star_sprite == m_Star3)
			{
				m_starThreeParticleSystem.Play();
			}


			
			yield return new WaitForSeconds(0.3f); 
			
		}
		
		private tk2dSprite getStarSpriteFromTargetIndex(int target_index)
		{
			switch (target_index)
			{
			case 0:
				return m_Star1;
				
			case 1:
				return m_Star2;
				
			default:
				return m_Star3;
			}
		}
		
		private IEnumerator fillAnimation(int accumulated, int target, float fill_time = 0.5f)
		{
			// With the default 0.5 s, the fill sprite tints white over 0–0.5 s and back to 0.8
			// grey over 0.5–1 s, while the mask rotates over 0.25–0.75 s; the routine waits for
			// all of it.
			GoTweenFlow tween_group = new GoTweenFlow();
			
			GoTweenConfig color_white_config = new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", Color.white));
			GoTweenConfig color_gray_config = new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", new Color(0.8f, 0.8f, 0.8f)));
			GoTween rotation_tween = m_FillMask.transform.localRotationTo(fill_time,  new Vector3(0, 0, rotationFromProgress(accumulated, target)));
			
			tween_group.insert(0, new GoTween(m_FillSprite, fill_time, color_white_config));
			tween_group.insert(fill_time, new GoTween(m_FillSprite, fill_time, color_gray_config));
			tween_group.insert(fill_time * 0.5f, rotation_tween);
			
			tween_group.play();
			
			yield return StartCoroutine(tween_group.waitForCompletion());
		}

		
		private int getTargetSumFromIndex(int index)
		{
			// Sum of milestone targets before index; e.g. targets 10, 25, 50 and index 2 give 35.
			int sum = 0;
			
			for (int i = 0; i < index; i++)
			{
				sum += m_ChallengeData.targetMilestones[i].target;
			}
			
			return sum;
		}
		
		private float rotationFromProgress(int progress, int target)
		{
			return -70 + Mathf.Clamp01((float)progress / target) * 140; //clamped from -70 to 70 
			//NOT FILL BAR, IT DOESNT HAVE START AND END TO GO BY, IT JUST ROTATES SO WE ROTATE BY 140 DEGREES
		}

		private int getCurrentTargetIndex(int progress)
		{
			// Only the first three milestones are checked; returns the first whose target exceeds
			// progress, or 2 when all are met, e.g. 30 against 10, 25, 50 gives 2 and 8 gives 0.
			for (int i = 0; i < 3; ++i)
			{
				if (m_ChallengeData.targetMilestones[i].target > progress)
				{
					return i;
				}
			}
			
			return 2;
		}
		
		private int getPreviousTarget(int progress)
		{
			// Scans down from the third milestone for the highest target already met, 0 if none;
			// e.g. 30 against 10, 25, 50 gives 25.
			for (int i = 2; i > -1; --i)
			{
				if (m_ChallengeData.targetMilestones[i].target <= progress)
				{
					return m_ChallengeData.targetMilestones[i].target;
				}
			}
			
			return 0;
		}

		public void playClick()
		{
			SoundManager.sharedManager().playEffect(clickSound);
		}

		
	}
}

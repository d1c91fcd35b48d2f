/*
 * Animates a pick-a-dancer bonus round through IItemSelectionAnimationComponent. init shows every
 * selectable item and places a randomly chosen dancer prefab under each one. animateAction plays
 * the picked item's "finish" clip. When that clip ends, it calls back, plays a sound, floats a
 * "+amount" label and tweens the running score. playGameOverAnimation moves and shrinks the score
 * container, then calls back. The displayed score is kept apart from the accumulated total so that
 * a tween can count it up through the displayedScore property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelriRia
{
	public class PickADancerBonusAnimator : MonoBehaviour, IItemSelectionAnimationComponent
	{
		public List<tk2dSpriteCollectionData> m_SpritesAnimations;
		public GameObject m_FloatingScorePrefab;
		public GameObject m_InstructionsObject;
		public GameObject m_ScoreContainerObject;
		public GameObject[] m_DancersPrefabs;
		public float SCORE_RAISING_DURATION;
		public AudioClip m_CollectSound;
		
		AbstractBonus m_Bonus = null;
		
		int m_CurrentScore = 0;
		
		ITextComponent m_ScoreTextComponent;
		
		int m_DisplayedScore = 0;
		public int displayedScore
		{
			get { return m_DisplayedScore; }
			// The setter is the tween target, and each step writes the formatted number to the
			// text. m_ScoreTextComponent must therefore be set in Awake before any assignment,
			// including the one in init.
			set { m_DisplayedScore = value; m_ScoreTextComponent.text = Tools.getNumericFormatString(value); }
		}
		
		void Awake()
		{
			m_Bonus = GetComponent<AbstractBonus>();
			// Takes the first text component under the container, inactive ones included, and
			// throws if there is none.
			m_ScoreTextComponent = m_ScoreContainerObject.GetComponentsInChildren<ITextComponent>(true)[0];
		}
		
		void Start () {

		}

		public void init()
		{
			List<ItemSelectionBonusItem> items = GetComponentsInChildren<ItemSelectionBonusItem>(true).ToList();
		
			foreach (ItemSelectionBonusItem item in items)
			{
				item.gameObject.SetActive(true);
				
				// The int overload of Random.Range excludes the upper bound, so any index from 0
				// to Length-1 can be chosen.
				GameObject dancer = GameObject.Instantiate(m_DancersPrefabs[UnityEngine.Random.Range(0, m_DancersPrefabs.Length)]) as GameObject;
				dancer.transform.SetParent(item.transform, false);
			}
			
			displayedScore = 0;
		}
		
		public void PlayGameStartAnimation(Action onComplete)
		{
			m_InstructionsObject.SetActive(true);
			if (onComplete != null) {
				onComplete();
			}
		}

		public void animateAction(BonusResultEntry result, ItemSelectionBonusItem item, Action onComplete)
		{
			item.button.enabled = false;
			
			int additionalScore = (int)result.EntryValue;
			int spriteIndex = (int)(UnityEngine.Mathf.Log(additionalScore / m_Bonus.LOWEST_BONUS_DENOMINATOR, 2));
			
			m_CurrentScore += additionalScore;
			
			Vector3 target = item.gameObject.transform.position;
			
			GoTweenFlow animationFlow = new GoTweenFlow();
			
			GoTweenConfig bonusRaiseConfig = new GoTweenConfig();
			bonusRaiseConfig.setEaseType(GoEaseType.Linear);
			
			// Absolute target: the tween runs displayedScore from its current value up to the new
			// total. For example, with 150 shown and a pick worth 50, it counts to 200 over
			// SCORE_RAISING_DURATION.
			IntTweenProperty intTween = new IntTweenProperty("displayedScore", m_CurrentScore, false);
			bonusRaiseConfig.addTweenProperty(intTween);
			
			GoTween bonusRaiseTween = new GoTween(this, SCORE_RAISING_DURATION, bonusRaiseConfig, (tween) => { });
			
			//Play Animation
			tk2dSpriteAnimator animator = item.gameObject.GetComponentInChildren<tk2dSpriteAnimator>();
			animator.Play (animator.GetClipByName("finish"));
			
			// The score tween and the floating label start only after the finish clip completes.
			// onComplete is called first, before the sound and the label.
			animator.AnimationCompleted = (animator2, clip) =>
			{
				if (onComplete != null) {
					onComplete();
				}
				
				SoundManager.sharedManager().playEffect(m_CollectSound);
				
				ITextComponent floatingScoreComponent = (ITextComponent)GameObject.Instantiate<GameObject>(m_FloatingScorePrefab).GetComponent(typeof(ITextComponent));
				
				floatingScoreComponent.gameObject.transform.parent = item.gameObject.transform;
				floatingScoreComponent.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
				floatingScoreComponent.text = string.Format("+{0}", additionalScore);
				
				// The label rises to 100 units above the item in local space. When the rise ends,
				// the label is deactivated rather than destroyed.
				GoTween floatTween = floatingScoreComponent.gameObject.transform.localPositionTo(SCORE_RAISING_DURATION, new Vector3(0.0f, 100.0f, -1.0f));
				
				floatTween.setOnCompleteHandler((score_tween) =>
					                                {
						floatingScoreComponent.gameObject.SetActive(false);
					});
				
				Go.addTween(floatTween);
				Go.addTween(bonusRaiseTween);
			};
		}

		public void playGameOverAnimation (Action onComplete)
		{
			GoTweenFlow final = new GoTweenFlow();
			// The scale-down starts 1.05 s into the flow, just after the 1 s move to the local
			// origin finishes. The chain then adds one second of delay on each side of the flow.
			final.insert(1.05f, m_ScoreContainerObject.transform.scaleTo(0.7f, 2.0f));
			
			GoTween moveTween = m_ScoreContainerObject.transform.localPositionTo(1.0f, new Vector3(0.0f, 0.0f, m_ScoreContainerObject.transform.position.z));
			
			final.insert(0.0f, moveTween);
			
			GoTweenChain tweenChain = new GoTweenChain();
			tweenChain.appendDelay(1.0f);
			tweenChain.append(final);
			tweenChain.appendDelay(1.0f);
			
			tweenChain.setOnCompleteHandler((tween) =>
				                                {
					tweenChain.destroy();
					
					SoundManager.sharedManager().fadeOutSecondryBackgroundMusic();
					
					if (onComplete != null) {
						onComplete();
					}
				
				});
			
			tweenChain.play();
		}
	}
}

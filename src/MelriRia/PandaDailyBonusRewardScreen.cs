/*
 * Shows the daily bonus breakdown as counters that rise from zero to the amounts passed to
 * SetupScreen, driven by one tween chain that playRewardAnimation starts. Each counter is a
 * property whose setter requests the counting sound and refreshes its label, and the tweens drive
 * those properties by name. The collect and close buttons share one handler. A press during the
 * animation jumps the chain to its end; a press after it reports the collect button position to
 * the callback, waits, and closes the screen. SetupScreen must run before playRewardAnimation,
 * because the tweens take the final amounts when they are built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace MelriRia
{
	public class PandaDailyBonusRewardScreen : MonoBehaviour 
	{
		[SerializeField]
		private float m_FriendsBonusTweenDuration = 1;
		[SerializeField]
		private float m_DaysBonusTweenDuration = 1;
		[SerializeField]
		private float m_SpinBonusTweenDuration = 1;
		[SerializeField]
		private float m_RewardTweenDuration = 2f;
		[SerializeField]
		private GameObject m_FriendsBonusGameObject;
		[SerializeField]
		private GameObject m_DaysBonusGameObject;
		[SerializeField]
		private GameObject m_SpinBonusGameObject;
		[SerializeField]
		private GameObject m_TotalRewardGameOject;
		[SerializeField]
		private tk2dUIItem m_CollectButton;
		[SerializeField]
		private tk2dUIItem m_CloseButton;
		[SerializeField]
		private AudioClip m_RewardSound;
		[SerializeField]
		private AudioClip m_CountingSound;

		/// <summary>
		/// Looked up in Awake from the four assigned GameObjects; the property setters write to
		/// them.
		/// </summary>
		private ITextComponent m_FriendsBonusText;
		private ITextComponent m_DaysBonusText;
		private ITextComponent m_SpinBonusText;
		private ITextComponent m_RewardText;
		
		private Screen m_Screen;
		
		private long m_FirendsBonus;
		private long m_DaysBonus;
		private long m_SpinBonus;
		private long m_TotalReward;

		/// <summary>
		/// Targets the counters tween toward; they stay zero until SetupScreen sets them.
		/// </summary>
		private long m_FirendsBonusFinalAmount;
		private long m_DaysBonusFinalAmount;
		private long m_SpinBonusFinalAmount;
		private long m_TotalRewardFinalAmount;

		/// <summary>
		/// Starts true, but OnCollect also needs a chain. A press before playRewardAnimation
		/// therefore goes straight to closing.
		/// </summary>
		private bool m_AnimationIsRunning = true;
		
		private Action<Vector3> m_OnComplete;
		private GoTweenChain m_GoTweenChain;


		public long FirendsBonus
		{
			get
			{
				return m_FirendsBonus;
			}
			set
			{
				// Runs on every tween update, so the counting sound is requested for each step
				// under the shared "rewardScreen" key with a 0.05 interval.
				SoundManager.sharedManager ().playEffectAndBlockForInterval (m_CountingSound, "rewardScreen", 0.05f);
				m_FirendsBonus = value;
				m_FriendsBonusText.text = value.getNumericFormatString();
			}
		}

		public long DaysBonus
		{
			get
			{
				return m_DaysBonus;
			}
			set
			{
				SoundManager.sharedManager ().playEffectAndBlockForInterval (m_CountingSound, "rewardScreen", 0.05f);
				m_DaysBonus = value;
				m_DaysBonusText.text = value.getNumericFormatString();
			}
		}

		public long SpinBonus
		{
			get
			{
				return m_SpinBonus;
			}
			set
			{
				SoundManager.sharedManager ().playEffectAndBlockForInterval (m_CountingSound, "rewardScreen", 0.05f);
				m_SpinBonus = value;
				m_SpinBonusText.text = value.getNumericFormatString();
			}
		}

		public long TotalReward
		{
			get
			{
				return m_TotalReward;
			}
			set
			{
				SoundManager.sharedManager ().playEffectAndBlockForInterval (m_CountingSound, "rewardScreen", 0.05f);
				m_TotalReward = value;
				m_RewardText.text = value.getNumericFormatString();
			}
		}		
		
		public void SetupScreen(long i_FirendsBonusFinalAmount, long i_DaysBonusFinalAmount, long i_SpinBonusFinalAmount, long i_TotalRewardFinalAmount, Action<Vector3> onComplete)
		{
			m_OnComplete = onComplete;
			m_FirendsBonusFinalAmount = i_FirendsBonusFinalAmount;
			m_DaysBonusFinalAmount = i_DaysBonusFinalAmount;
			m_SpinBonusFinalAmount = i_SpinBonusFinalAmount;
			m_TotalRewardFinalAmount = i_TotalRewardFinalAmount;
		}
		
		/// <summary>
		/// The text lookups must come before the zero assignments below, because those setters
		/// write to the labels.
		/// </summary>
		void Awake()
		{
			m_FriendsBonusText = m_FriendsBonusGameObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
			m_DaysBonusText = m_DaysBonusGameObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
			m_SpinBonusText = m_SpinBonusGameObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
			m_RewardText = m_TotalRewardGameOject.GetComponent(typeof(ITextComponent)) as ITextComponent;
			m_Screen = GetComponent<Screen>();

			// Both buttons go through OnCollect, so closing while the animation runs skips it
			// instead of closing.
			m_CollectButton.OnClick += OnCollect;
			m_CloseButton.OnClick += OnCollect;

			FirendsBonus = 0;
			DaysBonus = 0;
			SpinBonus = 0;
			TotalReward = 0;
		}		
	
		void Start ()
		{
			SoundManager.sharedManager ().playEffect (m_RewardSound);
		}

		/// <summary>
		/// After a skip the flag is false, so the next press takes the close branch.
		/// </summary>
		void OnCollect()
		{
			// if animation is running, make it stop fast
			// else, close
			if(m_AnimationIsRunning && m_GoTweenChain != null)
			{
				m_GoTweenChain.complete();
				m_AnimationIsRunning = false;
			}
			else
			{
				// Disabling both buttons stops a second press from starting another close
				// coroutine.
				m_CollectButton.enabled = false;
				m_CloseButton.enabled = false;

				StartCoroutine(OnCollectCoroutine());
			}
		}
		
		IEnumerator OnCollectCoroutine()
		{
			// The callback always gets the collect button position, even when the close button was
			// pressed. The 1.5 s wait only happens when a callback is set.
			if(m_OnComplete != null)
			{
				m_OnComplete(new Vector3(m_CollectButton.transform.position.x, m_CollectButton.transform.position.y, m_CollectButton.transform.position.z));
				yield return new WaitForSeconds(1.5f);
			}
			
			m_Screen.Close();
		}

		/// <summary>
		/// Bonuses of zero are left out of the chain so no time is spent on empty counters, but the
		/// total always plays last.
		/// </summary>
		public void playRewardAnimation()
		{
			GoTween spinOffsetTween = getLongTweenForProp ("FirendsBonus",  m_FriendsBonusTweenDuration, m_FirendsBonusFinalAmount);
			GoTween stopIndexTween = getLongTweenForProp ("DaysBonus",  m_DaysBonusTweenDuration, m_DaysBonusFinalAmount);
			GoTween spinCountTween = getLongTweenForProp ("SpinBonus",  m_SpinBonusTweenDuration, m_SpinBonusFinalAmount);
			GoTween totalReward = getLongTweenForProp ("TotalReward",  m_RewardTweenDuration, m_TotalRewardFinalAmount);

			m_GoTweenChain = new GoTweenChain();

			if(m_FirendsBonusFinalAmount > 0)
				m_GoTweenChain.append(spinOffsetTween);
			if (m_DaysBonusFinalAmount > 0) 
				m_GoTweenChain.append(stopIndexTween);
			if (m_SpinBonusFinalAmount > 0) 
				m_GoTweenChain.append(spinCountTween);

			m_GoTweenChain.append (totalReward);

			// Clears the flag so later presses close the screen instead of trying to skip.
			m_GoTweenChain.setOnCompleteHandler ((t) =>
			{
				m_AnimationIsRunning = false;
			});
			
			m_GoTweenChain.play();
		}

		/// <summary>
		/// The property is named by string, so renaming FirendsBonus, DaysBonus, SpinBonus or
		/// TotalReward also means changing the strings in playRewardAnimation.
		/// </summary>
		GoTween getLongTweenForProp(string propName, float duration, long amount, Action onComplete = null)
		{
			GoTweenConfig config = new GoTweenConfig();
			config.setEaseType(GoEaseType.ExpoInOut);
			
			LongTweenProperty prop = new LongTweenProperty(propName, amount, false);
			config.addTweenProperty(prop);
			
			GoTween tween = new GoTween(this, duration, config, (t)=>
			                            {
				if(onComplete != null)
					onComplete();
			});
			
			return tween;
		}
	}
}

/*
 * Level-up screen that fills in the coin bonus and, when the new level unlocks a bet, the new max
 * bet. Construct must run before Start, since Start reads m_HasBetReward to choose the animator
 * trigger, "ShowA" with a bet reward and "ShowB" without one. Collect closes the Screen and runs
 * the close callback only after the close finishes.
 */
using SmartLocalization;
using UnityEngine;

namespace MelriRia {
	public class RetroLevelUpScreen : AbstarctLevelUpScreen
	{
		[SerializeField]
		private tk2dUIItem m_CollectBtn;

		[SerializeField]
		private GameObject m_BetTextObject;
		[SerializeField]
		private GameObject m_CoinTextObject;
		private Animator m_RewardsAnimator;

		private bool m_HasBetReward = false;
		private Screen m_Screen;
		private string m_ResourceRequestTag;

		void Awake()
		{
			m_RewardsAnimator = GetComponent<Animator>();
			m_Screen = GetComponent<Screen>();
		}

		void Start () {
			if(m_HasBetReward)
			{
				m_RewardsAnimator.SetTrigger("ShowA");
			}
			else
			{
				m_RewardsAnimator.SetTrigger("ShowB");
			}
		}

		public override void Construct(int newLevel, long bonusAmount, AbstarctLevelUpScreen.OnClose onClose)
		{
			onCloseCallback = onClose;
			m_CoinTextObject.GetComponent<ITextComponent>().text = Tools.getNumericFormatString(bonusAmount);

			if(LevelComponent.hasBetUnlock(newLevel))
			{
				m_HasBetReward = true;
				
				m_BetTextObject.GetComponent<ITextComponent>().text = Tools.getNumericFormatString(LevelComponent.getMaxBetForLevel(newLevel));

			}

			// Each call to Construct adds another click subscription.
			m_CollectBtn.OnClick += onClick;

		}
		
		void onClick()
		{
			GetComponent<Screen>().Close(()=>{ 
				onCloseCallback(); 
			});
		}
	}
}

/*
 * Lets the player pick a bronze, silver or gold progressive jackpot for a machine, showing each
 * tier's minimum bet and current jackpot amount. init must run after Awake has cached the text
 * components. It reskins the jackpot sprites from a symbol, fills each tier from its params entry,
 * and locks silver or gold when the player's level is too low. Picking a tier passes its minimum
 * bet to onComplete and closes the screen. FixedUpdate keeps the amounts current once init has set
 * the player.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class ProgressiveJackpotScreen : MonoBehaviour {
		public GameObject m_BronzeBet;
		public GameObject m_SilverBet;
		public GameObject m_GoldBet;

		public tk2dUIItem m_BronzeButton;
		public tk2dUIItem m_SilverButton;
		public tk2dUIItem m_GoldButton;

		public GameObject m_BronzeAmount;
		public GameObject m_SilverAmount;
		public GameObject m_GoldAmount;

        public GameObject m_SilverLocked;
        public GameObject m_GoldLocked;

        public tk2dSprite[] jackpotsSprite;

		private ITextComponent m_BronzeBetText;
		private ITextComponent m_SilverBetText;
		private ITextComponent m_GoldBetText;

		private ITextComponent m_BronzeAmountText;
		private ITextComponent m_SilverAmountText;
		private ITextComponent m_GoldAmountText;

		private IPlayer m_Player;

		/// <summary>
		/// A tier with no matching params entry keeps a minimum bet of 0.
		/// </summary>
		private int m_BronzeMinBet, m_SilverMinBet, m_GoldMinBet;

		Action<int> OnComplete;
		Screen m_screen;
		MachineSettings m_machineSettings;

		void Awake(){
			// The non-generic GetComponent with a cast is used to look up the ITextComponent
			// interface.
			m_BronzeBetText = (ITextComponent)m_BronzeBet.GetComponent(typeof(ITextComponent));
			m_SilverBetText = (ITextComponent)m_SilverBet.GetComponent(typeof(ITextComponent));
			m_GoldBetText = (ITextComponent)m_GoldBet.GetComponent(typeof(ITextComponent));

			m_BronzeAmountText = (ITextComponent)m_BronzeAmount.GetComponent(typeof(ITextComponent));
			m_SilverAmountText = (ITextComponent)m_SilverAmount.GetComponent(typeof(ITextComponent));
			m_GoldAmountText = (ITextComponent)m_GoldAmount.GetComponent(typeof(ITextComponent));

			m_screen = GetComponent<Screen>();
		}

		public void init(MachineSettings machineSettings, ProgressiveJackpotParams[] progressiveJackpots, IPlayer player, Symbol symbol, Action<int> onComplete){
			m_machineSettings = machineSettings;

			// Deactivated first because Destroy takes effect only after the current frame, so the
			// symbol disappears at once.
			symbol.gameObject.SetActive(false);

			foreach (tk2dSprite sprite in jackpotsSprite) {
				// Every jackpot sprite takes the symbol's sprite collection and sprite name,
				// before the symbol is destroyed.
				sprite.SetSprite(symbol.sprite.Collection, symbol.spriteName);

			}

            GameObject.Destroy(symbol.gameObject);

			m_Player = player;

			foreach(ProgressiveJackpotParams pj in progressiveJackpots){
				if(pj.jackpotType == eJackpotType.BRONZE){
					m_BronzeBetText.text = Tools.getNumericFormatString(pj.minimumBet);
					m_BronzeMinBet = pj.minimumBet;
					m_BronzeAmountText.text = Tools.getNumericFormatString(player.getBronzeJackpot(m_machineSettings.MACHINE_TAG));
					m_BronzeButton.OnClick += bronzeSelected;
				}else if(pj.jackpotType == eJackpotType.SILVER){
                    // A tier is locked when the player's level is below the level needed for its
                    // minimum bet. The lock overlay is shown and the button is disabled, but its
                    // texts and click handler are still set.
                    int lvl = LevelComponent.getLevelNeededForBet(pj.minimumBet);
                    if (player.getLevel() < lvl)
                    {
                        m_SilverLocked.SetActive(true);
                        m_SilverButton.enabled = false;
                    }

					m_SilverBetText.text = Tools.getNumericFormatString(pj.minimumBet);
					m_SilverMinBet = pj.minimumBet;
					m_SilverAmountText.text = Tools.getNumericFormatString(player.getSilverJackpot(m_machineSettings.MACHINE_TAG));
					m_SilverButton.OnClick += silverSelected;
				}else if(pj.jackpotType == eJackpotType.GOLD){
                    int lvl = LevelComponent.getLevelNeededForBet(pj.minimumBet);
                    if (player.getLevel() < lvl)
                    {
                        m_GoldLocked.SetActive(true);
                        m_GoldButton.enabled = false;
                    }

					m_GoldBetText.text = Tools.getNumericFormatString(pj.minimumBet);
					m_GoldMinBet = pj.minimumBet;
					m_GoldAmountText.text = Tools.getNumericFormatString(player.getGoldJackpot(m_machineSettings.MACHINE_TAG));
					m_GoldButton.OnClick += goldSelected;
				}
				else {
					// Any other jackpot type is logged and skipped.
					LogManager.sharedManager.LogError("Couldn't find Progressive jackpot");
				}
			}

			OnComplete = onComplete;
		}

		void bronzeSelected(){
			// The selected minimum bet is passed on before the screen closes.
			OnComplete(m_BronzeMinBet);
			m_screen.Close();
		}

		void silverSelected(){
			OnComplete(m_SilverMinBet);
            m_screen.Close();
        }

        void goldSelected(){
            OnComplete(m_GoldMinBet);
            m_screen.Close();
        }

		/// <summary>
		/// Refreshes all three amounts every physics step; it does nothing until init has set
		/// m_Player.
		/// </summary>
		void FixedUpdate()
		{
			if (m_Player != null)
			{
				m_BronzeAmountText.text = Tools.getNumericFormatString(m_Player.getBronzeJackpot(m_machineSettings.MACHINE_TAG));
				m_SilverAmountText.text = Tools.getNumericFormatString(m_Player.getSilverJackpot(m_machineSettings.MACHINE_TAG));
				m_GoldAmountText.text = Tools.getNumericFormatString(m_Player.getGoldJackpot(m_machineSettings.MACHINE_TAG));
			}
		}

		void OnDestroy()
		{
			m_BronzeBet = null;
			m_SilverBet = null;
			m_GoldBet = null;

			m_BronzeButton = null;
			m_SilverButton = null;
			m_GoldButton = null;

			m_BronzeAmount = null;
			m_SilverAmount = null;
			m_GoldAmount = null;

			jackpotsSprite = null;

			m_BronzeBetText = null;
			m_SilverBetText = null;
			m_GoldBetText = null;

			m_BronzeAmountText = null;
			m_SilverAmountText = null;
			m_GoldAmountText = null;

			m_Player = null;
		}
	}
}

/*
 * Configures one wheel slice for a coin or free-spin reward and later pulses its tint; init must
 * run before playWinAnimation, which uses the renderer that init picked.
 */
using UnityEngine;

namespace MelriRia
{
	public class PayWheelSlice : MonoBehaviour {

		public GameObject m_CoinsRewardGameObject;
		public GameObject m_FreeSpinsRewardGameObject;

		private SpriteRenderer m_SpriteRenderer;
		private ITextComponent m_WinAmountText;

		public void init(RewardFromSymbolSideExperience.RewardProperty reward, int bet) {
			long winAmount = 0;

			if (reward.type == RewardFromSymbolSideExperience.RewardType.COINS) {
				m_CoinsRewardGameObject.SetActive (true);
				m_FreeSpinsRewardGameObject.SetActive (false);
				m_WinAmountText = (ITextComponent)m_CoinsRewardGameObject.GetComponentInChildren (typeof(ITextComponent));
				// Casting to long before multiplying keeps the product in 64 bits: Value 50 with
				// bet 200 shows 10000.
				winAmount = (long)reward.Value * bet;
				m_SpriteRenderer = m_CoinsRewardGameObject.GetComponent<SpriteRenderer> ();
			} else if (reward.type == RewardFromSymbolSideExperience.RewardType.FREE_SPINS) {
				m_CoinsRewardGameObject.SetActive (false);
				m_FreeSpinsRewardGameObject.SetActive (true);
				m_WinAmountText = (ITextComponent)m_FreeSpinsRewardGameObject.GetComponentInChildren (typeof(ITextComponent));
				// Free spins show the raw count, not scaled by the bet.
				winAmount = reward.Value;
				m_SpriteRenderer = m_FreeSpinsRewardGameObject.GetComponent<SpriteRenderer> ();
			}

			m_WinAmountText.text = Tools.getNumericFormatString (winAmount);
		}

		public void playWinAnimation(float duration) {
			GoTweenConfig tweenConfig = new GoTweenConfig ();
			// Iterations -1 with PingPong keeps tinting _TintColor toward white and back with no
			// end, each leg lasting duration seconds.
			tweenConfig.iterations = -1;
			tweenConfig.loopType = GoLoopType.PingPong;
			MaterialColorTweenProperty colorTweenProperty = new MaterialColorTweenProperty (Color.white, "_TintColor");
			tweenConfig.addTweenProperty (colorTweenProperty);
			GoTween tween = new GoTween (m_SpriteRenderer.material, duration, tweenConfig);
			Go.addTween (tween);
		}
	}
}

using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The coin-store bonus on the store screen: shows the amount, greys the button while the
	/// bonus is not ready and raises onCollect when it is taken.
	/// </summary>
	public class CoinStoreCollectComponent : MonoBehaviour
	{
		public tk2dUIItem collectButton;
		public tk2dTextMesh amountText;
		public GameObject readyIndication;
		public GameObject firstBonusIndication;

		public event Action onCollect;

		void Awake()
		{
			collectButton.OnClick += onCollectClick;
		}

		void onCollectClick()
		{
			if (onCollect != null)
				onCollect();
		}

		/// <summary>
		/// A player who never took the coin-store bonus also sees the first-bonus mark.
		/// </summary>
		public void setCollectState(bool canCollect, bool hasTakenCoinStoreBonus)
		{
			onStateChange(canCollect);
			firstBonusIndication.SetActive(!hasTakenCoinStoreBonus);
		}

		public void setCollectAmount(int amount)
		{
			amountText.text = Tools.getNumericFormatString(amount);
		}

		public void onStateChange(bool canCollect)
		{
			collectButton.enabled = canCollect;
			readyIndication.SetActive(canCollect);
		}
	}
}

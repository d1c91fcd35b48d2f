using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Base of the jackpot win pop-ups. Create loads the stage's "JackpotWinScreen" prefab under
	/// the parent and gives it the win; subclasses call OnScreenClose once they have closed.
	/// </summary>
	public abstract class AbstractJackpotWinScreen : MonoBehaviour
	{
		protected long winAmount;
		protected string resourceRequestTag;
		protected bool m_IsAutoSpin;
		private Action onClose;

		public static AbstractJackpotWinScreen Create(string resourceRequestTag, GameObject parent, long winAmount, Action onClose, bool isAutoSpin)
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("JackpotWinScreen", resourceRequestTag);
			GameObject screenObject = (GameObject)Instantiate(prefab);
			screenObject.transform.parent = parent.transform;
			AbstractJackpotWinScreen jackpotWinScreen = (AbstractJackpotWinScreen)screenObject.GetComponent(typeof(AbstractJackpotWinScreen));
			jackpotWinScreen.resourceRequestTag = resourceRequestTag;
			jackpotWinScreen.winAmount = winAmount;
			jackpotWinScreen.onClose = onClose;
			jackpotWinScreen.m_IsAutoSpin = isAutoSpin;
			return jackpotWinScreen;
		}

		protected void OnScreenClose()
		{
			if (onClose != null)
				onClose();
		}
	}
}

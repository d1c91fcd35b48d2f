using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Base of the "purchase successful" pop-up shown after a store purchase; onClose runs when
	/// the player closes it.
	/// </summary>
	public abstract class AbstractPurchaseSuccessfulScreen : MonoBehaviour
	{
		public abstract void InitScreen(long amount, Action onClose);
	}
}

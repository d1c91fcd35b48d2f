/*
 * Extends the promotion data with a settable item object, a click action, a texture, an image URL,
 * a promotion id and an OnDestroy teardown step.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public interface IPNSPromotionData : IPromotionData
	{
		void SetItem(GameObject item);

		Action onClick { get; }

		Texture2D texture { get; }

		string imgurl { get; }

		string promoID { get; }

		void OnDestroy();
	}
}

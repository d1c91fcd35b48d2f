/*
 * Builds a promotion screen from a background texture, the promotion data and the player, and
 * closes it.
 */
using UnityEngine;

namespace MelriRia
{
	public interface IPromotionScreen
	{
		void Construct(
			Texture2D backgroundImage, 
			IPromotionData promotionData,
			Player player);
		void Close();
	}
}

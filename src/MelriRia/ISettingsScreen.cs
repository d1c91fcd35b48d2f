/*
 * Builds a settings screen from a request tag, device id and player, with close and more-coins
 * actions. The whats-new button flag defaults to true.
 */
using System;

namespace MelriRia
{
	public interface ISettingsScreen
	{
		Action OnCloseAction { set; }
		void Construct(string resourceRequestTag, string device_id, IPlayer player, bool hasWhatsNewButton = true);

		void onClose();

		Action onMoreCoins { get; set; }
	}
}

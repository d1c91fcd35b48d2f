/*
 * Supplies the asset names a stage setting needs by overriding AbstractStageSetting's list
 * properties: twelve prefab names, one sound name, and empty lists for text assets, extra prefabs
 * and scenes. Each getter builds a new list on every read, so a caller that changes the returned
 * list does not change what later reads return.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class JacksOrBetterStageSettings : AbstractStageSetting
	{
		public bool hasSpecialLobbySettingsScreen = false;

		public override List<string> requiredPrefabs{
			get{
				List<string> returnValue = new List<string>(){
					"LoadingScreen",
					"MoreGamesScreen",
					"SalePromoScreen",
					"InterstitialScreen",
					"Dialog",
					"FPSCounter",
					"Alert",
					"CoinStoreScreen",
					"HorizontalOffersCoinStoreScreen",
					"OneClickCoinStoreScreen",
					"SpecialGiftScreen",
					"DynamicNoMoreCoins"
				};

				return returnValue;
			}
		}

		public override List<string> requiredSounds{
			get{
				List<string> returnValue = new List<string>(){
					"spin_sound"
				};
				
				return returnValue;
			}
		}

		public override List<string> requiredTextAssets{
			get{
				// Returns an empty list rather than null, so callers can iterate it without a null
				// check.
				return new List<string>();
			}
		}

		public override List<string> extraPrefabs{
			get{
				return new List<string>();
			}
		}

		public override List<string> requiredScenes{
			get{
				return new List<string>();
			}
		}
	}
}

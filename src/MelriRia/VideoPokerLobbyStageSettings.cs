using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class VideoPokerLobbyStageSettings : AbstractStageSetting {

		#region lobby specific exports
		
		// Sets the lobby GUI controller tag
		public string lobbyTag;
		
		// Determines whether or not we need a stage loader prefab
		public bool		hasStageLoader;
    	
		// Determines whether or not the lobby has custom screens
		// When using custom screens, there is no need for:
		// - Rate window
		public bool		usesCustomScreens;
		
		// Determines whether or not to load the facebook connect logic
		public bool		hasFacebookConnect;
		
		// Determines whether or not the stage should load a special 
		// lobby settings screen instead of the regular game settings screen
		public bool		hasSpecialLobbySettingsScreen;
		
		// Determines whether or not the lobby needs a "whats new" screen
		public bool		hasWhatsNewScreen;

        public bool hasDailyBonus;

        public bool loadsBannersFromServer;


        #endregion
        #region lobby specific exports

        // Game prefabs, these are the UI and the game logic prefabs that will be added
        public List<string> _extraPrefabs;

		// Exports as serialized set of sounds to heave perfab from
		List<string> _requiredSounds = new List<string>
		{
			"collect_sound"
		};
        // Exports as serialized set of tex_assets to heave perfab from
        List<string> _requiredTextAssets = new List<string>
		{
		};
		#endregion
		
		#region concrete implemenetations
		
		// Get the required prefabs
		public override List<string> requiredPrefabs
		{
			get
			{
				// A new list is built on each read, so callers may change it without side effects.
				List<string> requiredPrefabs = new List<string>
				{
					"CoinStoreScreen",
					"HorizontalOffersCoinStoreScreen",
					"OneClickCoinStoreScreen",
					"ContactUs",
					"Dialog",
					"MoreGamesScreen",
					"SalePromoScreen",
					"InterstitialScreen",
					"IconSlider",
					"SinglePackScreen",
					"URLPromotionScreen",
					"InformationPromotionScreen",
					"EmailPromotionScreen",
					"FPSCounter"
				};
				
				// The rate window is loaded only when the lobby does not use custom screens.
				if (!usesCustomScreens)
				{
					requiredPrefabs.Add("RateWindow");
				}
				
				if (hasStageLoader)
				{
					requiredPrefabs.Add("StageLoader");
				}

                if (hasFacebookConnect)
                {
                    requiredPrefabs.Add("FacebookConnectRewardScreen");
                }


				// Exactly one settings screen is always added: the lobby one or the regular one.
				if (hasSpecialLobbySettingsScreen)
				{
					requiredPrefabs.Add("LobbySettingsScreen");
				}
				else
				{
					requiredPrefabs.Add("SettingsScreen");
				}

				if (hasWhatsNewScreen)
				{
					requiredPrefabs.Add("WhatsNewScreen");
				}

                if (hasDailyBonus)
                {
                    requiredPrefabs.Add("DailyBonusScreen");
                }
                return requiredPrefabs;
			}
		}

		// Get the required sounds
		public override List<string> requiredSounds
		{
			get 
			{
				// These lists are returned as they are, not copied, so a caller's changes last.
				return _requiredSounds;
			}
		}
        // Get the required text assets
        public override List<string> requiredTextAssets
		{
			get 
			{
				return _requiredTextAssets;
			}
		}

		// Gets the extra prefabs
		public override List<string> extraPrefabs
		{
			get
			{
				return _extraPrefabs;
			}
		}

		// Gets the required scenes
		public override List<string> requiredScenes
		{
			get
			{
				return _requiredScenes;
			}
		}

		public List<string> _requiredScenes;
	}

	#endregion
}

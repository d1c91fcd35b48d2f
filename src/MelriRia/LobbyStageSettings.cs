/*
 * Lobby stage settings whose asset lists come partly from inspector fields and partly from feature
 * flags. requiredPrefabs and requiredSounds build a new list on every read, starting from a fixed
 * base set and adding names for each enabled flag, while text assets, extra prefabs, extra sounds
 * and scenes come back straight from their fields.
 */
using System.Collections.Generic;

using UnityEngine;

namespace MelriRia
{
  public class LobbyStageSettings : AbstractStageSetting
  {
    /// <summary>
    /// Gates the win-screen prefabs and all but the first of the sounds added in requiredSounds.
    /// </summary>
    public bool includeMachinePrefabs = true;

    public string lobbyTag;

    public bool hasStageLoader;
    public bool usesCustomScreens;
    public bool hasFacebookConnect;
    public bool hasSpecialLobbySettingsScreen;
    public bool hasWhatsNewScreen;
    public bool hasDailyBonus;
    public bool loadsBannersFromServer;
    public bool hasRace;
    public bool hasMachinePreviewScreen;
    // stage class names
    public List<string> excludedPreviewScreenStages;

    /// <summary>
    /// Overwritten on every read of requiredSounds, so it holds only the latest result.
    /// </summary>
    private List<string> _requiredSounds;
    private List<string> _requiredTextAssets = new List<string>();

    public List<string> _extraPrefabs;
    public List<string> _extraSounds;
    public List<string> _requiredScenes;
    public bool hasBonusCollectIndication;

    public override List<string> requiredPrefabs
    {
      get
      {
        // A fresh list on each read, so callers may change the result without affecting later
        // reads.
        var list = new List<string>()
                {
                    "Alert",
                    "HorizontalOffersCoinStoreScreen",
                    "OneClickCoinStoreScreen",
                    "ContactUs",
                    "Dialog",
                    "LoadingScreen",
                    "MoreGamesScreen",
                    "SalePromoScreen",
                    "InterstitialScreen",
                    "IconSlider",
                    "SinglePackScreen",
                    "EmailPromotionScreen",
                    "FPSCounter",
					"SpecialGiftScreen",
					"FBConnectionPromotionScreen",
					"CombinedStore",
					"URLPromotionScreen",
					"InformationPromotionScreen",
                    MachinePromoData.SCREEN_PREFAB_NAME,
                    VideoPromoData.SCREEN_PREFAB_NAME
                };

        if (includeMachinePrefabs)
        {
          list.Add("WinScatterScreen");
          list.Add("WinBonusScreen");
          list.Add("StickyWildEffect");
        }

        if (!usesCustomScreens)
        {
          list.Add("RateWindow");
          if (includeMachinePrefabs)
          {
            list.Add("WinBigScreen");
            list.Add("LevelUpScreen");
            list.Add("JackpotWinScreen");
          }
        }

        if (!usesCustomScreens)
        {
          list.Add("RateWindow");
        }

        if (hasStageLoader)
        {
          list.Add("StageLoader");
        }

        if (hasFacebookConnect)
        {
          list.Add("FacebookConnectRewardScreen");
        }

        // Exactly one settings screen is always added: LobbySettingsScreen when the flag is set,
        // otherwise SettingsScreen.
        if (hasSpecialLobbySettingsScreen)
        {
          list.Add("LobbySettingsScreen");
        }
        else
        {
          list.Add("SettingsScreen");
        }

        if (hasWhatsNewScreen)
        {
          list.Add("WhatsNewScreen");
        }

        if (hasDailyBonus)
        {
          list.Add("DailyBonusScreen");
        }

        if (hasRace)
        {
          list.Add("RaceManager");
          list.Add("RaceLeaderboard");
          list.Add("ActiveCompetitionIndication");
        }

        if (hasBonusCollectIndication)
        {
          list.Add("BonusCollectIndication");
        }

				if(hasMachinePreviewScreen)
				{
					list.Add("PreviewScreen");
				}

        // Worked case: with includeMachinePrefabs true, usesCustomScreens false and every other
        // flag false, the list has 29 entries: 20 base names, 3 win prefabs, RateWindow with 3
        // more screens, RateWindow again, and SettingsScreen.
        return list;
      }
    }

    public override List<string> requiredSounds
    {
      get
      {
        // Starts with collect_sound; with includeMachinePrefabs the list grows to 17 entries,
        // collect_sound appearing twice among them.
        _requiredSounds = new List<string>()
                {
                    "collect_sound"
                };

        if (includeMachinePrefabs)
        {
        _requiredSounds.Add("win_sound_1");
        _requiredSounds.Add("win_sound_2");
        _requiredSounds.Add("win_sound_3");
        _requiredSounds.Add("levelup_sound");
        _requiredSounds.Add("collect_sound");
        _requiredSounds.Add("auto_spin_sound");

        _requiredSounds.Add("fireBallWoosh");
        _requiredSounds.Add("reelStopSound1");
        _requiredSounds.Add("reelStopSound2");
        _requiredSounds.Add("reelStopSound3");
        _requiredSounds.Add("cascade_hit");
        _requiredSounds.Add("collapse_sound");
        _requiredSounds.Add("bigwin_sound");
        _requiredSounds.Add("scatterwin_sound");
        _requiredSounds.Add("bonuswin_sound");
        _requiredSounds.Add("jackpot_win_sound");
        }

        return _requiredSounds;
      }
    }

    public override List<string> requiredTextAssets
    {
      get { return _requiredTextAssets; }
    }

    /// <summary>
    /// These return the serialized fields themselves, so a caller editing the result edits the
    /// component's own list.
    /// </summary>
    public override List<string> extraPrefabs
    {
      get { return _extraPrefabs; }
    }

    public override List<string> extraSounds
    {
      get { return _extraSounds; }
    }

    public override List<string> requiredScenes
    {
      get { return _requiredScenes; }
    }
  }
}

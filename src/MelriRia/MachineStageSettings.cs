/*
 * Derives the asset names a slot machine stage needs from its sibling MachineSettings component,
 * which the RequireComponent attribute keeps present. The prefab and sound getters start from
 * fixed base lists, append names chosen by machine type and feature flags, add extras, and return
 * a de-duplicated copy. Each getter except the text-asset and extra-sound ones builds a new list
 * on every read, so its result follows the current settings. extraPrefabs turns symbol sprite
 * names into sprite animation prefab names and calls HEIGHT_CONFIGURATION.Refreash() before
 * reading symbol dimensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelriRia {
	[RequireComponent(typeof(MachineSettings))]
	public class MachineStageSettings : AbstractStageSetting {
		public List<string> m_ExtraPrefabs;
		public List<string> m_ExtraSounds;

		/// <summary>
		/// Sound names added for every machine, before any type-specific or feature-specific ones.
		/// </summary>
		private List<string> _requiredSounds = new List<string>{
			"win_sound_1", "win_sound_2", "win_sound_3",
			"spin_sound", "levelup_sound", "collect_sound",
			"auto_spin_sound", "fireBallWoosh", "reelStopSound1", "reelStopSound2",
			"reelStopSound3", "scatterwin_sound", "bonuswin_sound", "jackpot_win_sound"
		};

		/// <summary>
		/// Prefab names added for every machine; having WinScatterScreen here is why a scatter
		/// screen name is only added when it differs.
		/// </summary>
		private List<string> _requiredPrefabs = new List<string>{
			"Alert", "DynamicNoMoreCoins", "HorizontalOffersCoinStoreScreen", "OneClickCoinStoreScreen", "CombinedStore",
			"ContactUs", "Dialog", "InfoScreen",
			"JackpotWinScreen", "LevelUpScreen", "LoadingScreen", "MoreGamesScreen", "SalePromoScreen",
			"SettingsScreen", "Symbol", "WinScatterScreen", "WinBonusScreen", "RateWindow", "InterstitialScreen",
			"IconSlider", "StickyWildEffect", "SinglePackScreen", "URLPromotionScreen", "InformationPromotionScreen",
			"EmailPromotionScreen", "SlidingOfferScreen", "FPSCounter", "SpecialGiftScreen", "FBConnectionPromotionScreen", "Effect_LineDraw_trail"
		};

		/// <summary>
		/// requiredTextAssets returns this same list object, so changes made to it by a caller
		/// persist.
		/// </summary>
		private List<string> _requiredTextAssets = new List<string>{
			"MachineSettings"
		};

		/// <summary>
		/// Used only when MACHINE_TYPE is CASCADE, where numbered hit sounds are added alongside
		/// cascade_hit.
		/// </summary>
		private List<string> _requiredSoundsForCascade = new List<string> {
			"cascade_hit",
			"collapse_sound"
		};
		private List<string> _requiredSoundsForClassic = new List<string> {
			"coin_flow_on_win"
		};
		private List<string> _requiredSoundsForHuge = new List<string> {
			"hugesymbol_sound"
		};
		private List<string> _requiredPrefabForFlyingSack = new List<string> {
			"flyingSackScreen"
		};

		/// <summary>
		/// Builds a fresh list on every read: base prefabs, then names for each enabled feature in
		/// MachineSettings, then m_ExtraPrefabs, and Distinct removes repeats at the end.
		/// </summary>
		public override List<string> requiredPrefabs {
			get {
				var prefabsToAdd = new List<string>();
				prefabsToAdd.AddRange(_requiredPrefabs);

				MachineSettings machineSettings = GetComponent<MachineSettings>();

				if(machineSettings.data.bonusConfiguration.hasBonus) {
					prefabsToAdd.Add("bonus");
				}

				if(machineSettings.ENABLE_FLYING_SACK) {
					prefabsToAdd.AddRange(_requiredPrefabForFlyingSack);
				}

				if(machineSettings.ENABLE_DIAMOND_SACK) {
					prefabsToAdd.Add("diamondSackScreen");
				}

				if(machineSettings.HAS_PREVIEW_SCREEN) {
					prefabsToAdd.Add("PreviewScreen");
					prefabsToAdd.Add("MachineDescription");
				}

				// The three win screen prefabs are added whatever the feature flags say.
				prefabsToAdd.Add(machineSettings.WIN_SCREENS_DEFINITIONS.bigWinScreen.mainPrefab);
				prefabsToAdd.Add(machineSettings.WIN_SCREENS_DEFINITIONS.megaWinScreen.mainPrefab);
				prefabsToAdd.Add(machineSettings.WIN_SCREENS_DEFINITIONS.ultraWinScreen.mainPrefab);

				// The bursting explosions need both the CASCADE machine type and the BURSTING
				// cascade type.
				if(machineSettings.MACHINE_TYPE == MachineType.CASCADE
					&& machineSettings.CASCADE_TYPE == CascadeType.BURSTING) {
					prefabsToAdd.Add("burstingMainExplosion");
					prefabsToAdd.Add("burstingSecondayExplosion");
				}

				if(machineSettings.SpecialEffects.hasExperienceGainAnimation) {
					prefabsToAdd.Add("ExperienceGainStar");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience) {
					prefabsToAdd.Add("SymbolSideBarPrefab");
				}
				if(machineSettings.data.sideExperiencesConfiguration.expandedWildsConfiguration.hasExpandedWilds) {
					prefabsToAdd.Add("ExpandedWildsExperience");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience) {
					prefabsToAdd.Add("WildDragonExperience");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasCoinRain) {
					prefabsToAdd.Add("CoinRainScreen");
				}
				if(machineSettings.data.hasCustomFreeSpinsContainer) {
					prefabsToAdd.Add("FreeSpinsContainer");
				}
				if(machineSettings.data.specialEffects.showLineWinAmount) {
					prefabsToAdd.Add("LineWinAmountText");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasWildMultiplierSideExperience) {
					prefabsToAdd.Add("WildMultiplierExperience");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasMatchAnySideExperience) {
					prefabsToAdd.Add("MatchAnyExperience");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasStickySymbolsSideExperience) {
					prefabsToAdd.Add("StickySymbolsExperience");
					// The sticky particle prefab is considered only when the sticky symbols
					// experience is enabled.
					if(machineSettings.data.sideExperiencesConfiguration.enableStickyParticleOnReelStop) {
						prefabsToAdd.Add("StickySymbolParticle");
					}
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasSymbolSwappingSideExperience) {
					prefabsToAdd.Add("SymbolSwappingExperience");
					prefabsToAdd.Add("SwappingSymbol");
				}
				// Both the swapping and the tornado experiences add SwappingSymbol, and the final
				// Distinct leaves a single entry.
				if(machineSettings.data.sideExperiencesConfiguration.hasTornadoSideExperience) {
					prefabsToAdd.Add("SwappingSymbol");
					prefabsToAdd.Add("LightningShootPrefab");
					prefabsToAdd.Add("ShuffleRespinIndicator");
				}

				if(machineSettings.data.sideExperiencesConfiguration.hasSymbolsRewardFreeSpinsExperience) {
					prefabsToAdd.Add("SymbolsRewardFreeSpinsAnimator");
				}

				if(machineSettings.data.sideExperiencesConfiguration.hasRespinSideExperience) {
					prefabsToAdd.Add("RespinExperience");
					prefabsToAdd.Add("ReelAnticipationTrail");
				}

				if(machineSettings.data.sideExperiencesConfiguration.hasSymbolsToWildSideExperience) {
					prefabsToAdd.Add("SymbolsToWildSideExperienceAnimationController");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsNumberGeneratorSideExperience) {
					prefabsToAdd.Add("FreeSpinNumberGeneratorSideExperience");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasOnReelsWildSideExperience) {
					prefabsToAdd.Add("OnReelsWildSideExperience");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasJumpingWildsExperience) {
					prefabsToAdd.Add(JumpingWildsSideExperienceDisplayer.ANIMATION_CONTROLLER_PREFAB_NAME);
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasFreeSpinsConstReelChangeSideExprerience) {
					prefabsToAdd.Add("FreeSpinsConstReelSideExprience");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasGenieSideExperience) {
					prefabsToAdd.Add("GenieSideExperience");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasWildPathSideExperience) {
					prefabsToAdd.Add("WildPathExperience");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasSelectConstReelSideExprerience) {
					prefabsToAdd.Add("SelectConstReelByItemCollectBar");
				}
				if(machineSettings.data.sideExperiencesConfiguration.additionalFreeSpinsFromSymbolConfiguration.hasAdditionalFreeSpinsFromSymbol) {
					prefabsToAdd.Add("AdditionalFreeSpinsFromSymbolSideExperience");

				}
				if(machineSettings.data.sideExperiencesConfiguration.tallSymbolLockSideExperienceConfiguration.hasSymbolLockSideExperience) {
					prefabsToAdd.Add("TallSymbolLockSideExperience");
				}
				if(machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.hasConsecutiveWinsSideExperience) {
					prefabsToAdd.Add("ConsecutiveWinsSideExperiece");
					// WildPathExperience may already be present from its own flag; Distinct keeps
					// one copy.
					prefabsToAdd.Add("WildPathExperience");
					// One prefab per listed symbol, named from the enum name as written, e.g. a
					// symbol named X gives X_wildAnimation; unlike the stop particles below, the
					// name is not lowercased.
					foreach(ConsecutiveWinsSymbols cons in machineSettings.data.sideExperiencesConfiguration.consecutiveWinsSideExperienceConfiguration.symbolsList) {
						prefabsToAdd.Add(cons.symbol.ToString() + "_wildAnimation");
					}
				}

				// Only one of the two unlock popups is needed, picked by useSmallUnlockPopup.
				if(machineSettings.data.hasStageUnlockPopup) {
					if(machineSettings.data.useSmallUnlockPopup) {
						prefabsToAdd.Add("SmallStageUnlock");
					} else {
						prefabsToAdd.Add("StageUnlockScreen");
					}
				}

				if(machineSettings.data.hasScatterBuildup) {
					prefabsToAdd.Add("ScatterBuildupExecutor");
				}

				if(machineSettings.data.useMenuPrefab) {
					prefabsToAdd.Add("Menu");
				}
				if(machineSettings.data.useMenuPrefab) {
					prefabsToAdd.Add("Menu");
				}

				if(machineSettings.data.enable_gamble) {
					prefabsToAdd.Add("GambleScreen");
				}

				if(machineSettings.data.hasFiveOfAKindScreen) {
					prefabsToAdd.Add(machineSettings.data.fiveOfAKindPrefabName);
				}
				if(machineSettings.data.specialEffects.hasResultPatternSymbolAnimations) {
					// Each definition supplies its own prefab name through getPrefabName().
					foreach(ResultPatternSymbolAnimationDefinition def in machineSettings.data.specialEffects.resultPatternSymbolAnimationSetting.resultPatternSymbolAnimationDefinitions) {
						prefabsToAdd.Add(def.getPrefabName());
					}
				}
				// WinScatterScreen is already in the base list, so only a different scatter screen
				// name is added.
				if(!machineSettings.SCATTER_CONFIGURATION.scatterScreenName.Equals("WinScatterScreen")) {
					prefabsToAdd.Add(machineSettings.SCATTER_CONFIGURATION.scatterScreenName);
				}
				if(machineSettings.SCATTER_CONFIGURATION.hasRetrigger) {
					prefabsToAdd.Add("RetriggerAnimationScreen");
				}
				if(machineSettings.data.jackpotConfiguration.hasProgressiveJackpots) {
					prefabsToAdd.Add("ProgressiveJackpots");
					prefabsToAdd.Add("ProgressiveJackpotsScreen");
					prefabsToAdd.Add("ProgressiveJackpotsLockedScreen");
					prefabsToAdd.Add("PreviewScreenProgressiveJackpotButtonList");
				}
			
				if(machineSettings.data.jackpotConfiguration.hasQuickHitJackpot) {
					prefabsToAdd.Add("QuickHitJackpot");
				}

				if(machineSettings.HEIGHT_CONFIGURATION.hasMysteryBox) {
					prefabsToAdd.Add("mysteryBoxSpritePrefab");
					prefabsToAdd.Add("MysteryBoxWinScreen");
				}
				if(machineSettings.data.sideExperiencesConfiguration.CluedoSideExperienceConfiguration.hasCluedoSideExperience) {
					prefabsToAdd.Add("CluedoAnimationController");
				}

				if(machineSettings.data.sideExperiencesConfiguration.hasRespinsLeftIndication) {
					prefabsToAdd.Add("RespinIndication");
				}
				if(machineSettings.data.sideExperiencesConfiguration.rewardOnTriggerSideExperienceConfiguration.hasRewardOnTriggerSideExperience) {
					prefabsToAdd.Add("RewardOnTriggerAnimator");
				}
				// A null symbolsList adds nothing. For a stop definition with a particle effect,
				// each listed spriteSymmbols entry gets a lowercased name; with none listed, the
				// definition's own symbol is used, e.g. a symbol named BELL gives
				// bell_stopped_particle.
				if(machineSettings.SYMBOL_STOP_DEFINITIONS.symbolsList != null) {
					foreach(SymbolStopDefinition definition in machineSettings.SYMBOL_STOP_DEFINITIONS.symbolsList) {
						if(definition.hasParticleEffect) {
							if(definition.spriteSymmbols != null && definition.spriteSymmbols.Length > 0) {
								foreach(OddsData.SYMBOLS symbol in definition.spriteSymmbols) {
									prefabsToAdd.Add(string.Format("{0}_stopped_particle", symbol.ToString().ToLower()));
								}
							} else {
								prefabsToAdd.Add(string.Format("{0}_stopped_particle", definition.symbol.ToString().ToLower()));
							}
						}
					}
				}
				if(machineSettings.SCATTER_CONFIGURATION.hasScatterSummaryScreen) {
					prefabsToAdd.Add("FreeSpinsSummaryScreen");
				}
				if(machineSettings.data.sideExperiencesConfiguration.rewardFromSymbolSideExperienceConfiguration.hasRewardFromSymbolSideExperience) {
					prefabsToAdd.Add("RewardFromSymbolSideExperienceAnimator");
				}
				if(machineSettings.data.sideExperiencesConfiguration.thunderCatSideExperienceConfigurations.hasThunderCatSideExperience) {
					prefabsToAdd.Add("ThundercatAnimationController");
				}
				// The VEGAS line animator requires the three names exposed as constants on
				// ParticleDistanceTrailLineAnimator.
				if(machineSettings.SpecialEffects.lineAnimatorType == SpecialEffectsConfiguration.LineAnimatorType.VEGAS) {
					prefabsToAdd.Add(ParticleDistanceTrailLineAnimator.LINE_WIN_ANIMATION_PREFAB_NAME);
					prefabsToAdd.Add(ParticleDistanceTrailLineAnimator.LINE_WIN_ANIMATION_3D_PREFAB_NAME);
					prefabsToAdd.Add(ParticleDistanceTrailLineAnimator.SCATTER_LINE_WIN_SOUND_NAME);
				}

				// Inspector extras are appended last, so they may repeat a computed name without
				// producing a duplicate in the result.
				prefabsToAdd.AddRange(m_ExtraPrefabs);

				return prefabsToAdd.Distinct().ToList();
			}
		}

		/// <summary>
		/// Built like requiredPrefabs: base sounds, then names driven by type and flags, then win
		/// screen and random sounds, de-duplicated at the end. m_ExtraSounds is not merged here and
		/// is exposed separately through extraSounds.
		/// </summary>
		public override List<string> requiredSounds {
			get {
				List<string> soundsToAdd = new List<string>();

				soundsToAdd.AddRange(_requiredSounds);

				MachineSettings machineSettings = GetComponent<MachineSettings>();

				if(machineSettings.MACHINE_TYPE == MachineType.CASCADE) {
					soundsToAdd.AddRange(_requiredSoundsForCascade);
					// Numbering starts at 1 and stops before the count, so
					// numberOfCascadeHitSounds = 3 gives cascade_hit, cascade_hit_1 and
					// cascade_hit_2, while a count of 1 or less keeps only cascade_hit.
					if(1 < machineSettings.data.cascadeAnimationSettings.numberOfCascadeHitSounds) {
						for(int i = 1; i < machineSettings.data.cascadeAnimationSettings.numberOfCascadeHitSounds; ++i) {
							soundsToAdd.Add("cascade_hit_" + i);
						}
					}
				}
				if(machineSettings.MACHINE_TYPE == MachineType.CLASSIC) {
					soundsToAdd.AddRange(_requiredSoundsForClassic);
				}
				// The 3-4-4-4-3 reel table layout is the only case that adds the huge symbol
				// sound.
				if(machineSettings.MACHINE_TABLE_TYPE == MachineTableType.TABLE_3X4X4X4X3) {
					soundsToAdd.AddRange(_requiredSoundsForHuge);
				}

				if(machineSettings.HAS_REAL_SPIN_SOUND) {
					soundsToAdd.Add("reel_spin_sound");
				}
				if(machineSettings.HAS_SPIN_START_SOUND) {
					soundsToAdd.Add("spin_start_sound");
				}
				if(machineSettings.HAS_SCATTER_SOUND) {
					soundsToAdd.Add("scatter_spin_sound");
				}
				if(machineSettings.HAS_SCATTER_BUILD_UP) {
					// Numbered from 1: numberOfSounds = 3 gives scatter_build_up_1 to
					// scatter_build_up_3, and zero adds none.
					for(int i = 0; i < machineSettings.data.scatterBuildupConfiguration.numberOfSounds; ++i) {
						soundsToAdd.Add("scatter_build_up_" + (i + 1));
					}
					if(machineSettings.data.scatterBuildupConfiguration.hasAnticipationStartSound) {
						soundsToAdd.Add(ScatterBuildupConfiguration.AnticipationStartSoundName);
					}
				}
				if(machineSettings.ENABLE_STICKY_WILDS) {
					soundsToAdd.Add("sticky_wild_sound");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasRespinSideExperience) {
					soundsToAdd.Add("anticipation_sound");
				}
				if(machineSettings.data.sideExperiencesConfiguration.hasStickySymbolsSideExperience) {
				}

				if(machineSettings.data.sideExperiencesConfiguration.hasTornadoSideExperience) {
					soundsToAdd.Add("whirlwind_explosion");
					soundsToAdd.Add("whirlwind_sound");
					soundsToAdd.Add("lightning_strike");
				}

				if(machineSettings.SYMBOL_STOP_DEFINITIONS.symbolsList != null) {
					foreach(SymbolStopDefinition definition in machineSettings.SYMBOL_STOP_DEFINITIONS.symbolsList) {
						if(definition.hasSymbolStoppedSound) {
							// One lowercased name per stop sound, numbered from 1, e.g. a symbol
							// named BELL with numberOfStopSounds = 2 gives bell_stopped_sound_1
							// and bell_stopped_sound_2.
							for(int i = 0; i < definition.numberOfStopSounds; ++i) {
								int upperBound = i + 1;
								soundsToAdd.Add(string.Format("{0}_stopped_sound_{1}", definition.symbol.ToString().ToLower(), upperBound.ToString()));
							}
						}
					}
				}
				// Every RandomSpinSounds entry is added, while the bet sounds below also require
				// HAS_BET_SOUND.
				if(machineSettings.data.RandomSpinSounds.Count > 0) {
					for(int i = 0; i < machineSettings.data.RandomSpinSounds.Count; ++i) {
						soundsToAdd.Add(machineSettings.data.RandomSpinSounds[i]);
					}
				}
				if(machineSettings.HAS_BET_SOUND && machineSettings.data.BetSoundsList.Count > 0) {
					for(int i = 0; i < machineSettings.data.BetSoundsList.Count; ++i) {
						soundsToAdd.Add(machineSettings.data.BetSoundsList[i]);

					}
				}
				// Win screen sound names are always added, as their prefabs are in
				// requiredPrefabs.
				soundsToAdd.Add(machineSettings.WIN_SCREENS_DEFINITIONS.bigWinScreen.soundPrefab);
				soundsToAdd.Add(machineSettings.WIN_SCREENS_DEFINITIONS.megaWinScreen.soundPrefab);
				soundsToAdd.Add(machineSettings.WIN_SCREENS_DEFINITIONS.ultraWinScreen.soundPrefab);
				// Random win sounds count only when useRandomWinSounds is set and
				// RANDOM_SOUNDS_LIST is non-empty.
				if(machineSettings.data.useRandomWinSounds && machineSettings.RANDOM_SOUNDS_LIST.Count > 0) {
					foreach(var sound in machineSettings.RANDOM_SOUNDS_LIST) {
						soundsToAdd.Add(sound);
					}
				}
				return soundsToAdd.Distinct().ToList();
			}
		}

		public override List<string> requiredTextAssets {
			get {
				return _requiredTextAssets;
			}
		}

		/// <summary>
		/// Returns the inspector list itself, not merged with the computed sounds.
		/// </summary>
		public override List<string> extraSounds {
			get {
				return m_ExtraSounds;
			}
		}

		/// <summary>
		/// Collects generated symbol graphic names as listed, then one sprite animation prefab name
		/// for each collected sprite name. Unlike the other list getters, it applies no Distinct to
		/// the result.
		/// </summary>
		public override List<string> extraPrefabs {
			get {
				var extraPrefabs = new List<string>();

				MachineSettings machineSettings = GetComponent<MachineSettings>();

				foreach(var item in machineSettings.SYMBOL_GENERATED_GRAPHIC_PREFAB_DEFINATIONS.symbolsList) {
					foreach(var prefabGraphicName in item.GeneratedSymbolPrefabGraphicNames) {
						extraPrefabs.Add(prefabGraphicName);
					}
				}

				List<string> uniqueSymbolSpriteNames = new List<string>();
				// Every enum value is checked, and only symbols that have a sprite animation
				// contribute.
				foreach(OddsData.SYMBOLS symbol in Enum.GetValues(typeof(OddsData.SYMBOLS))) {
					var isSpriteAnimation = machineSettings.SYMBOL_SPRITES_DEFINITIONS.SymbolHasSpriteAnimation(symbol);
					if(!isSpriteAnimation)
						continue;
					var spriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(symbol);
					var tallSpriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetTallSymbolSpriteNames(symbol);

					// Tall sprite names replace the regular ones whenever any exist, e.g. a symbol
					// with two tall names and three regular names contributes only the two tall
					// names.
					List<string> newSpriteNames = tallSpriteNames.Count > 0 ? tallSpriteNames : spriteNames;

					uniqueSymbolSpriteNames.AddRange(newSpriteNames);
					foreach(var spriteName in newSpriteNames) {
						uniqueSymbolSpriteNames.Add(spriteName);
					}
				}

				// The refresh has to come before reading the dimension list, whose keys are the
				// symbols checked in the next loop.
				machineSettings.HEIGHT_CONFIGURATION.Refreash();
				var fullSymbolDimentionList = machineSettings.HEIGHT_CONFIGURATION.getFullSymbolDimensionList().Keys.ToList();
				foreach(var stop in fullSymbolDimentionList) {
					var isSpriteAnimation = machineSettings.SYMBOL_SPRITES_DEFINITIONS.SymbolHasSpriteAnimation(stop);
					if(!isSpriteAnimation)
						continue;
					var spriteNames = machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(stop);

					// This pass adds a regular sprite name only when it has not already been
					// collected.
					foreach(var spriteName in spriteNames) {
						if(uniqueSymbolSpriteNames.Contains(spriteName) == false) {
							uniqueSymbolSpriteNames.Add(spriteName);
						}
					}
				}
				// Example: a sprite name s becomes s_symbol_spriteAnimationPrefab.
				foreach(var spriteName in uniqueSymbolSpriteNames) {
					extraPrefabs.Add(spriteName + "_symbol_spriteAnimationPrefab");
				}

				return extraPrefabs;
			}
		}

		/// <summary>
		/// Returns the five screen scenes only when useScenesInsteadOfScreens is set, and an empty
		/// list otherwise.
		/// </summary>
		public override List<string> requiredScenes {
			get {
				var scenesToAdd = new List<string>();

				MachineSettings machineSettings = GetComponent<MachineSettings>();
				if(machineSettings.data.useScenesInsteadOfScreens) {
					scenesToAdd.Add("SceneLevelUp");
					scenesToAdd.Add("SceneWinScatter");
					scenesToAdd.Add("SceneWinBig");
					scenesToAdd.Add("SceneWinMega");
					scenesToAdd.Add("SceneWinUltra");
				}

				return scenesToAdd;
			}
		}
	}
}

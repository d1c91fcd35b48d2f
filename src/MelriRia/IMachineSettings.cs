/*
 * Groups the settings of one slot machine: feature flags, line count, currency and calculation
 * modes, jackpot, bonus, scatter and height configurations, reel table layout, symbol definitions,
 * sound flags and win screens. Every member is read-only except MACHINE_TAG, which also has a
 * setter. GetPossibleBets derives the bet options from a player level and a machine minimum bet.
 * Serialize and Deserialize take no arguments and return nothing, so they work on the implementing
 * object's own state.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public interface IMachineSettings
	{
		string MACHINE_TAG { get; set; }
		bool SHOULD_AUTO_RAISE_BET { get; }
		bool ENABLE_GAMBLE { get; }
		float CONSTANT_GAMBLE_PAYOUT { get; }
		bool ENABLE_STICKY_WILDS { get; }
		bool ENABLE_STOP_SPIN { get; }
		bool ENABLE_FLYING_SACK { get; }
		bool ENABLE_LINE_CONTROL { get; }
		bool HAS_FIVE_OF_A_KIND_SCREEN { get; }
		string FIVE_OF_A_KIND_PREFAB_NAME { get; }
		int LOWEST_BONUS_DENOMINATION { get; }
		MachineType MACHINE_TYPE { get; }
		CurrencyType CURRENCY_TYPE { get; }
		CalculationType CALCULATION_TYPE { get; }
		CascadeType CASCADE_TYPE { get; }
		/// <summary>
		/// LineQuantity values equal their line counts, so casting to int gives the count; for
		/// example TWENTY_FIVE becomes 25.
		/// </summary>
		LineQuantity NUMBER_OF_LINES { get; }
		bool LIMIT_NUMBER_OF_SPECIAL_SYMBOLS { get; }
		bool HAS_PREVIEW_SCREEN { get; }
		float FEATURE_TAX_PERCENTAGE { get; }
		JackpotConfiguration JACKPOT_CONFIGURATION { get; }
		HeightConfiguration HEIGHT_CONFIGURATION { get; }
		SpecialEffectsConfiguration SpecialEffects { get; }
		BonusConfiguration BONUS_CONFIGURATION { get; }
		ScatterConfiguration SCATTER_CONFIGURATION { get; }

		MachineTableType MACHINE_TABLE_TYPE { get; }
		MachineTableDimensions MACHINE_TABLE_DIMENSIONS { get; }
		List<int> SYMBOL_ODDS_LIST { get; }
		
		SymbolSpritesDefinitions SYMBOL_SPRITES_DEFINITIONS { get; } 
		SymbolGeneratedGraphicPrefabDefinitions SYMBOL_GENERATED_GRAPHIC_PREFAB_DEFINATIONS { get; }
		SymbolsStopDefinitions SYMBOL_STOP_DEFINITIONS { get; }

		bool HAS_REAL_SPIN_SOUND { get; }
		bool HAS_SCATTER_SOUND { get; }
		bool HAS_SPIN_START_SOUND { get; }
		bool HAS_SCATTER_BUILD_UP { get; }

		WinScreensDefinitions WIN_SCREENS_DEFINITIONS { get; }

		bool ADD_EXPERINCE_DURING_FREE_SPINS { get; }

		/// <summary>
		/// Returns a list of ints built from both the level and the machine minimum bet, so the
		/// same machine can offer different bets at different levels.
		/// </summary>
		List<int> GetPossibleBets(int level, int machineMinimumBet);
		MachineTableDimensions GetMachineTableDimensions();
		bool IsTallWilds();
		void Serialize();
		void Deserialize();
	}
}

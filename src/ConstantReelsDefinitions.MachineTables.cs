/*
 * Maps a machine tag string to fixed reel data: the symbol names on a reel, integer weights for
 * those symbols, per-symbol and per-reel weight rows, and a few yes/no flags. Every method matches
 * the tag exactly, except ShouldResetReelAfterSpin, which first tests substrings. Five
 * "mightyzeus" tags share one block in each of getReelItems, getReelWeights,
 * getReelWeightsForVariable, getVariableWeightStrings and machineHasConstantVariableInFreeSpins,
 * and their arrays all have eleven entries, matching the eleven item names. Each call builds a new
 * array or list, so a caller can change the result without changing what later calls return.
 */
using System.Collections.Generic;

public partial class ConstantReelsDefinitions
{
	/// <summary>
	/// Returns the symbol names for a tag, or null when the tag is not listed. The position of each
	/// name lines up with the same position in the arrays from getReelWeights and
	/// getReelWeightsForVariable: ten names pair with the ten leprechaun weights, and eleven with
	/// the eleven Zeus weights.
	/// </summary>
	public static string[] getReelItems(string machineTag)
	{
		switch (machineTag)
		{
		case "luckyleprechaunbonanzaslots":
		case "luckyleprechauncasinoslots":
		case "luckyleprechaunslots":
		case "luckyleprechaunvegasslots":
			// No WILD or SCATTER name appears here, so these four tags get only the ten NORMAL
			// names.
			return new string[]
			{
				"NORMAL_1",
				"NORMAL_2",
				"NORMAL_3",
				"NORMAL_4",
				"NORMAL_5",
				"NORMAL_6",
				"NORMAL_7",
				"NORMAL_8",
				"NORMAL_9",
				"NORMAL_10"
			};
		case "mightyzeusbonanzaslots":
		case "mightyzeuscasinoslots":
		case "mightyzeuscleopatraslots":
		case "mightyzeusslots":
		case "mightyzeusvegasslots":
			// WILD sits at index 9 and SCATTER at index 10, and the weight arrays use the same
			// order.
			return new string[]
			{
				"NORMAL_1",
				"NORMAL_2",
				"NORMAL_3",
				"NORMAL_4",
				"NORMAL_5",
				"NORMAL_6",
				"NORMAL_7",
				"NORMAL_8",
				"NORMAL_9",
				"WILD",
				"SCATTER"
			};
		}
		return null;
	}

	/// <summary>
	/// Returns one weight per item from getReelItems for the same tag, or null for any tag not
	/// listed here.
	/// </summary>
	public static int[] getReelWeights(string machineTag, bool isFreeSpins)
	{
		switch (machineTag)
		{
		case "luckyleprechaunbonanzaslots":
		case "luckyleprechauncasinoslots":
		case "luckyleprechaunslots":
		case "luckyleprechaunvegasslots":
			// isFreeSpins is ignored for these tags, so free spins and base spins get the same
			// array. The entries add up to 45, so NORMAL_10, with weight 2, carries 2 of every 45.
			return new int[]
			{
				3,
				5,
				4,
				4,
				4,
				5,
				6,
				6,
				6,
				2
			};
		case "mightyzeusbonanzaslots":
		case "mightyzeuscasinoslots":
		case "mightyzeuscleopatraslots":
		case "mightyzeusslots":
		case "mightyzeusvegasslots":
			// In free spins only the first four entries, NORMAL_1 to NORMAL_4, are non-zero. Each
			// is 25, so the row adds up to 100 and the four names carry an equal share.
			if (isFreeSpins)
			{
				return new int[]
				{
					25,
					25,
					25,
					25,
					0,
					0,
					0,
					0,
					0,
					0,
					0
				};
			}
			// The base-spin entries add up to exactly 10000 (1336 + 1151 + ... + 479), so each
			// value reads as a share in ten-thousandths. For example, WILD at index 9 has 18,
			// which is 0.18%.
			return new int[]
			{
				1336,
				1151,
				802,
				1664,
				1682,
				1082,
				1230,
				460,
				96,
				18,
				479
			};
		}
		return null;
	}

	/// <summary>
	/// Uses exact, case-sensitive string equality, so a null or unlisted tag returns false. None of
	/// the tags that have weight tables in this class appear in this list.
	/// </summary>
	public static bool hasFreeSpinsReel(string machineTag)
	{
		if (machineTag == "treasuresofpersiaslots" || machineTag == "treasuresofpersiacleopatraslots" || machineTag == "treasuresofpersiavegasslots")
		{
			return true;
		}
		if (machineTag == "stampitslots")
		{
			return true;
		}
		if (machineTag == "wildlionslots" || machineTag == "wildlioncleopatraslots" || machineTag == "wildlionvegasslots")
		{
			return true;
		}
		if (machineTag == "mustangmillionsslots" || machineTag == "mustangmillionscleopatraslots" || machineTag == "mustangmillionsvegasslots")
		{
			return true;
		}
		if (machineTag == "jadedragonslots" || machineTag == "jadedragonvegasslots")
		{
			return true;
		}
		if (machineTag == "pharaohslots" || machineTag == "pharaohcleopatraslots" || machineTag == "pharaohpandaslots")
		{
			return true;
		}
		if (machineTag == "incanslots" || machineTag == "incanvegasslots" || machineTag == "incancleopatraslots")
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Picks an eleven-entry row by tag, then by symbol name, then by reel index 0 to 4. A null
	/// result comes back for an unlisted tag, for a symbol with no case here, or for a reel index
	/// with no row. The rows follow the item order from getReelItems. The last entry, the SCATTER
	/// position, is 0 in every row.
	/// </summary>
	public static int[] getReelWeightsForVariable(string machineTag, string symbol, int reelNum)
	{
		switch (machineTag)
		{
		case "mightyzeusbonanzaslots":
		case "mightyzeuscasinoslots":
		case "mightyzeuscleopatraslots":
		case "mightyzeusslots":
		case "mightyzeusvegasslots":
			switch (symbol)
			{
			case "SCATTER":
				// SCATTER has rows for reels 0 and 4 only. Any other reel number, including 1 to
				// 3, returns null. In both rows the largest entry is at index 9, the WILD
				// position, and not at the SCATTER position. For example, the reel 0 row adds up
				// to 1000, with 347 at that index.
				if (reelNum == 0)
				{
					return new int[]
					{
						193,
						189,
						180,
						40,
						10,
						11,
						9,
						11,
						10,
						347,
						0
					};
				}
				// Reached for every reel except 0, so only 4 gets the second row.
				if (reelNum != 4)
				{
					return null;
				}
				return new int[]
				{
					226,
					216,
					213,
					10,
					10,
					10,
					10,
					11,
					10,
					284,
					0
				};
			// On reels 2 to 4, WILD's row puts 950, 940 and 970 of a 1000 total at index 9. On
			// reels 0 and 1, most of the weight sits at indexes 6 and 7 instead.
			case "WILD":
				if (reelNum == 0)
				{
					return new int[]
					{
						9,
						14,
						22,
						17,
						17,
						17,
						485,
						381,
						8,
						30,
						0
					};
				}
				if (reelNum == 1)
				{
					return new int[]
					{
						17,
						31,
						9,
						26,
						12,
						16,
						457,
						375,
						30,
						27,
						0
					};
				}
				if (reelNum == 2)
				{
					return new int[]
					{
						7,
						3,
						7,
						6,
						6,
						6,
						6,
						4,
						5,
						950,
						0
					};
				}
				if (reelNum == 3)
				{
					return new int[]
					{
						7,
						7,
						7,
						7,
						8,
						6,
						6,
						6,
						6,
						940,
						0
					};
				}
				if (reelNum != 4)
				{
					return null;
				}
				return new int[]
				{
					2,
					2,
					5,
					6,
					2,
					6,
					2,
					2,
					3,
					970,
					0
				};
			// For the NORMAL rows on most reels, the largest entry is at the symbol's own index.
			// For example, on NORMAL_1 reel 0, 970 of 1000 is at index 0. Some rows spread the
			// weight more evenly, such as reels 3 and 4 here.
			case "NORMAL_1":
				if (reelNum == 0)
				{
					return new int[]
					{
						970,
						5,
						3,
						3,
						3,
						2,
						2,
						3,
						2,
						7,
						0
					};
				}
				if (reelNum == 1)
				{
					return new int[]
					{
						970,
						5,
						3,
						3,
						3,
						2,
						2,
						3,
						2,
						7,
						0
					};
				}
				if (reelNum == 2)
				{
					return new int[]
					{
						970,
						3,
						3,
						3,
						2,
						3,
						3,
						3,
						3,
						7,
						0
					};
				}
				if (reelNum == 3)
				{
					return new int[]
					{
						260,
						73,
						73,
						73,
						73,
						73,
						73,
						12,
						260,
						30,
						0
					};
				}
				if (reelNum != 4)
				{
					return null;
				}
				return new int[]
				{
					170,
					182,
					50,
					64,
					9,
					102,
					103,
					147,
					146,
					27,
					0
				};
			case "NORMAL_2":
				if (reelNum == 0)
				{
					return new int[]
					{
						3,
						980,
						3,
						2,
						1,
						2,
						1,
						2,
						2,
						4,
						0
					};
				}
				if (reelNum == 1)
				{
					return new int[]
					{
						3,
						950,
						2,
						1,
						1,
						34,
						2,
						1,
						2,
						4,
						0
					};
				}
				if (reelNum == 2)
				{
					// This reel 2 row spreads its weight. The entries add up to 1000 and the
					// largest is 300 at index 1, NORMAL_2's own position.
					return new int[]
					{
						54,
						300,
						98,
						17,
						193,
						9,
						98,
						67,
						141,
						23,
						0
					};
				}
				if (reelNum == 3)
				{
					return new int[]
					{
						6,
						960,
						12,
						13,
						1,
						1,
						1,
						1,
						1,
						4,
						0
					};
				}
				if (reelNum != 4)
				{
					return null;
				}
				return new int[]
				{
					152,
					110,
					175,
					132,
					179,
					10,
					62,
					61,
					92,
					27,
					0
				};
			case "NORMAL_3":
				if (reelNum == 0)
				{
					return new int[]
					{
						8,
						8,
						800,
						8,
						8,
						8,
						111,
						8,
						19,
						22,
						0
					};
				}
				if (reelNum == 1)
				{
					return new int[]
					{
						12,
						152,
						250,
						146,
						11,
						68,
						152,
						150,
						27,
						32,
						0
					};
				}
				if (reelNum == 2)
				{
					return new int[]
					{
						5,
						4,
						950,
						4,
						5,
						5,
						5,
						5,
						5,
						12,
						0
					};
				}
				if (reelNum == 3)
				{
					return new int[]
					{
						40,
						77,
						770,
						48,
						8,
						8,
						8,
						8,
						8,
						25,
						0
					};
				}
				if (reelNum != 4)
				{
					return null;
				}
				return new int[]
				{
					47,
					149,
					600,
					107,
					12,
					13,
					13,
					13,
					11,
					35,
					0
				};
			case "NORMAL_4":
				if (reelNum == 0)
				{
					return new int[]
					{
						8,
						36,
						8,
						890,
						8,
						7,
						7,
						7,
						7,
						22,
						0
					};
				}
				if (reelNum == 1)
				{
					return new int[]
					{
						42,
						7,
						70,
						700,
						44,
						24,
						6,
						44,
						43,
						20,
						0
					};
				}
				if (reelNum == 2)
				{
					return new int[]
					{
						9,
						59,
						8,
						850,
						10,
						10,
						10,
						9,
						9,
						26,
						0
					};
				}
				if (reelNum == 3)
				{
					return new int[]
					{
						8,
						7,
						7,
						850,
						8,
						8,
						55,
						30,
						7,
						20,
						0
					};
				}
				if (reelNum != 4)
				{
					return null;
				}
				return new int[]
				{
					126,
					91,
					93,
					100,
					93,
					146,
					90,
					91,
					128,
					42,
					0
				};
			case "NORMAL_5":
				if (reelNum == 0)
				{
					return new int[]
					{
						7,
						9,
						8,
						8,
						820,
						57,
						8,
						8,
						53,
						22,
						0
					};
				}
				if (reelNum == 1)
				{
					return new int[]
					{
						8,
						8,
						8,
						60,
						720,
						57,
						9,
						56,
						52,
						22,
						0
					};
				}
				if (reelNum == 2)
				{
					return new int[]
					{
						20,
						146,
						140,
						24,
						150,
						20,
						146,
						150,
						146,
						58,
						0
					};
				}
				if (reelNum == 3)
				{
					return new int[]
					{
						7,
						16,
						15,
						15,
						820,
						28,
						50,
						9,
						17,
						23,
						0
					};
				}
				if (reelNum != 4)
				{
					return null;
				}
				return new int[]
				{
					62,
					63,
					18,
					60,
					650,
					34,
					15,
					64,
					9,
					25,
					0
				};
			case "NORMAL_6":
				if (reelNum == 0)
				{
					return new int[]
					{
						20,
						194,
						188,
						18,
						195,
						100,
						20,
						20,
						195,
						50,
						0
					};
				}
				if (reelNum == 1)
				{
					return new int[]
					{
						2,
						22,
						22,
						2,
						22,
						900,
						2,
						2,
						20,
						6,
						0
					};
				}
				if (reelNum == 2)
				{
					return new int[]
					{
						4,
						47,
						5,
						4,
						4,
						900,
						13,
						5,
						5,
						13,
						0
					};
				}
				if (reelNum == 3)
				{
					return new int[]
					{
						5,
						12,
						14,
						12,
						22,
						900,
						13,
						4,
						5,
						13,
						0
					};
				}
				if (reelNum != 4)
				{
					return null;
				}
				return new int[]
				{
					38,
					5,
					14,
					5,
					6,
					900,
					6,
					5,
					5,
					16,
					0
				};
			case "NORMAL_7":
				if (reelNum == 0)
				{
					return new int[]
					{
						5,
						5,
						5,
						6,
						52,
						6,
						800,
						51,
						50,
						20,
						0
					};
				}
				if (reelNum == 1)
				{
					return new int[]
					{
						17,
						138,
						135,
						135,
						138,
						137,
						100,
						15,
						135,
						50,
						0
					};
				}
				if (reelNum == 2)
				{
					return new int[]
					{
						7,
						67,
						7,
						7,
						7,
						7,
						800,
						70,
						7,
						21,
						0
					};
				}
				if (reelNum == 3)
				{
					return new int[]
					{
						15,
						15,
						15,
						15,
						15,
						3,
						900,
						3,
						3,
						16,
						0
					};
				}
				if (reelNum != 4)
				{
					return null;
				}
				return new int[]
				{
					9,
					9,
					9,
					9,
					9,
					9,
					900,
					10,
					10,
					26,
					0
				};
			case "NORMAL_8":
				if (reelNum == 0)
				{
					return new int[]
					{
						7,
						7,
						6,
						7,
						6,
						6,
						6,
						800,
						136,
						19,
						0
					};
				}
				if (reelNum == 1)
				{
					return new int[]
					{
						18,
						18,
						166,
						18,
						376,
						18,
						18,
						300,
						18,
						50,
						0
					};
				}
				if (reelNum == 2)
				{
					return new int[]
					{
						7,
						135,
						7,
						7,
						6,
						6,
						7,
						800,
						6,
						19,
						0
					};
				}
				if (reelNum == 3)
				{
					return new int[]
					{
						6,
						86,
						6,
						6,
						6,
						6,
						6,
						850,
						8,
						20,
						0
					};
				}
				if (reelNum != 4)
				{
					return null;
				}
				return new int[]
				{
					9,
					7,
					10,
					9,
					8,
					9,
					10,
					900,
					9,
					29,
					0
				};
			case "NORMAL_9":
				// Uses a switch on the reel number where the other symbols use if-chains. A reel
				// number outside 0 to 4 reaches the break and ends at the final return null.
				switch (reelNum)
				{
				case 0:
					return new int[]
					{
						10,
						9,
						13,
						8,
						12,
						10,
						10,
						9,
						890,
						29,
						0
					};
				case 1:
					return new int[]
					{
						9,
						10,
						10,
						10,
						10,
						9,
						9,
						9,
						900,
						24,
						0
					};
				case 2:
					return new int[]
					{
						10,
						9,
						9,
						9,
						9,
						10,
						10,
						10,
						900,
						24,
						0
					};
				case 3:
					return new int[]
					{
						10,
						10,
						10,
						10,
						10,
						11,
						10,
						11,
						890,
						28,
						0
					};
				case 4:
					return new int[]
					{
						10,
						9,
						9,
						11,
						11,
						9,
						10,
						13,
						890,
						28,
						0
					};
				}
				break;
			}
			// Symbols with no case also end here, because the outer switch on symbol breaks out
			// and falls through to return null.
			break;
		}
		return null;
	}

	/// <summary>
	/// True only for the same five Zeus tags that have rows in getReelWeightsForVariable. Any other
	/// tag, including null, gives false.
	/// </summary>
	public static bool machineHasConstantVariableInFreeSpins(string machineTag)
	{
		if (machineTag == "mightyzeusbonanzaslots" || machineTag == "mightyzeuscasinoslots" || machineTag == "mightyzeuscleopatraslots" || machineTag == "mightyzeusslots" || machineTag == "mightyzeusvegasslots")
		{
			return true;
		}
		return false;
	}

	public static bool ShouldResetReelAfterSpin(string machineTag)
	{
		// A null tag throws here, because Contains is called on it. Any tag containing either
		// substring, including ones not listed in the switch, returns false before the switch is
		// reached.
		if (machineTag.Contains("thundercat") || machineTag.Contains("threedragon"))
		{
			return false;
		}
		// Tags not caught above, such as the three phoenixsynergy tags, are decided here. Any
		// other tag, known or not, falls to default and returns true.
		switch (machineTag)
		{
		case "phoenixsynergycleopatraslots":
		case "phoenixsynergyslots":
		case "phoenixsynergypandaslots":
		case "threedragonbonanzaslots":
		case "threedragoncasinoslots":
		case "threedragoncleopatraslots":
		case "threedragonslots":
		case "threedragonvegasslots":
		case "thundercatslots":
		case "thundercatslots_feature1":
		case "thundercatslots_feature2":
		case "thundercatslots_feature3":
		case "thundercatslots_feature4":
		case "thundercatslots_feature5":
		case "thundercatslots_feature6":
		case "thundercatslots_feature7":
		case "thundercatslots_feature8":
		case "thundercatslots_feature9":
			return false;
		default:
			return true;
		}
	}

	/// <summary>
	/// Lists every symbol name that has a case in getReelWeightsForVariable for these tags. The
	/// order starts with SCATTER and WILD, unlike getReelItems, so list positions do not match the
	/// positions in the weight rows. Look up each row by name, not by its index in this list.
	/// Returns null for all other tags.
	/// </summary>
	public static List<string> getVariableWeightStrings(string machineTag)
	{
		switch (machineTag)
		{
		case "mightyzeusbonanzaslots":
		case "mightyzeuscasinoslots":
		case "mightyzeuscleopatraslots":
		case "mightyzeusslots":
		case "mightyzeusvegasslots":
			return new List<string>
			{
				"SCATTER",
				"WILD",
				"NORMAL_1",
				"NORMAL_2",
				"NORMAL_3",
				"NORMAL_4",
				"NORMAL_5",
				"NORMAL_6",
				"NORMAL_7",
				"NORMAL_8",
				"NORMAL_9"
			};
		}
		return null;
	}
}

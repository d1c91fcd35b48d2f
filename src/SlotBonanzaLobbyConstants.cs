/*
 * Static lobby catalogue. GetMachinesForPage builds the machine entries shown on each lobby page,
 * with GetFirstPage and GetLastPage giving the page range 0 to 8. getMachineTypeFromName maps a
 * machine name to its feature type by testing the private name lists in a fixed order and
 * returning the first match. Names found in no list get REGULAR. The page lists and the type lists
 * share names but are kept separately, so a new machine needs an entry in both to get a feature
 * type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public static class SlotBonanzaLobbyConstants
{
	/// <summary>
	/// Name lists read only by getMachineTypeFromName; List.Contains compares whole strings by
	/// exact, case-sensitive equality, so a name must match character for character.
	/// </summary>
	static List<string> expandingMachines
		= new List<string> {  "ladybugslots", "texasslots", "japanslots"};
	static List<string> alwaysWildMachines
		= new List<string> { "arabianbonanzaslots","saintpatrickslots"};
	static List<string> comboMachines
		= new List<string> { "dragonmatchslots"};
	static List<string> burstingMachines
		= new List<string> { "medieval","africaslots","treasureslots"};
	static List<string> cascadingMachines
		= new List<string> { "lostincaslots", "witchslots", "baseballslots",
						"themeparkslots", "pirateslegendsslots","mysterymanorslots",
						"goblinsslots","tigerblizzardslots","atlantis"};
	static List<string> extremWildMachines
		= new List<string> { "dragonbonanzaslots"};
	static List<string> bonusWildMachines
		= new List<string> { "africanrhinobonanzaslots","threedragonbonanzaslots"};
	/// <summary>
	/// supersonicMachines and luckyShuffleMachines are empty, so SUPERSONIC and LUCKY_SHUFFLE
	/// cannot be returned until names are added to them.
	/// </summary>
	static List<string> supersonicMachines = new List<string>();
	static List<string> luckyShuffleMachines = new List<string>();
	static List<string> jumboStacksMachines
		= new List<string> { "mightyzeusbonanzaslots"};
	
	
	/// <summary>
	/// Each call builds a fresh ArrayList, so a caller may change the result without affecting
	/// later calls. Pages 0 to 7 hold six BlockSizeOne entries each and page 8 holds three
	/// BlockSizeTwo entries.
	/// </summary>
	public static ArrayList GetMachinesForPage(int index){
		// Page 0 example: dragonmatchslots resolves to COMBO, africaslots to BURSTING, witchslots
		// to CASCADING, and the other three to REGULAR.
		if(index == 0 )
			return new ArrayList(){
				new SlotBonanzaMachineData("retrobonanzaslot",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("dragonmatchslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("farmbonanzaslot",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("africaslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("egytian",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("witchslots",SlotBonanzaMachineBlockSize.BlockSizeOne)
			};
		if(index == 1 )
			return new ArrayList(){
				new SlotBonanzaMachineData("pirateslegendsslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("casinobonanzaslot",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("saintpatrickslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("jungleslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("africanrhinobonanzaslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("caribbeanpiratesslots",SlotBonanzaMachineBlockSize.BlockSizeOne)};

		if(index == 2 )
			return new ArrayList(){
				new SlotBonanzaMachineData("surfingslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("irishbonanzaslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("themeparkslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("alienbonanzaslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("mightyzeusbonanzaslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("magicslots",SlotBonanzaMachineBlockSize.BlockSizeOne)};
		if(index == 3 )
			return new ArrayList(){
				new SlotBonanzaMachineData("discoslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("underwaterslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("ladybugslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("northpoleslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("mysterymanorslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("halloweenbonanzaslots",SlotBonanzaMachineBlockSize.BlockSizeOne)};
		
		if(index == 4)
			return new ArrayList(){
				new SlotBonanzaMachineData("petsslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("bingobonanzaslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("lostincaslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("japanslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("aroundworldslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("fairyslots",SlotBonanzaMachineBlockSize.BlockSizeOne)
			};
		if(index == 5)
			return new ArrayList(){
				new SlotBonanzaMachineData("tropicalslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("mafiaslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("goblinsslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("arabianbonanzaslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("rocknrollslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("scientistslots",SlotBonanzaMachineBlockSize.BlockSizeOne)};
		if(index == 6)
			return new ArrayList(){
				new SlotBonanzaMachineData("pandabonanzaslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("monkeyslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("wildwestslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("candyslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("mythologybonanzaslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("medieval",SlotBonanzaMachineBlockSize.BlockSizeOne)};
		
		if(index == 7 )
			return new ArrayList(){
				new SlotBonanzaMachineData("dragonbonanzaslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("texasslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("treasureslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("baseballslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("threedragonbonanzaslots",SlotBonanzaMachineBlockSize.BlockSizeOne),
				new SlotBonanzaMachineData("comming",SlotBonanzaMachineBlockSize.BlockSizeOne)};
		
		// Only page with BlockSizeTwo entries, and it has three entries instead of six.
		if(index == 8)
			return new ArrayList(){
				new SlotBonanzaMachineData("diamondsbonanzaslots",SlotBonanzaMachineBlockSize.BlockSizeTwo),
				new SlotBonanzaMachineData("tigerblizzardslots",SlotBonanzaMachineBlockSize.BlockSizeTwo),
				new SlotBonanzaMachineData("atlantis",SlotBonanzaMachineBlockSize.BlockSizeTwo)};
		
		// Any index outside 0 to 8, negative ones included, gives an empty list rather than an
		// exception.
		return new ArrayList();
	}
	
	public static int GetFirstPage(){
		return 0;
	}
	
	/// <summary>
	/// Hard-coded to match the highest branch above; adding a page needs both a new branch and a
	/// new value here.
	/// </summary>
	public static int GetLastPage(){
		return 8;
	}
	
	/// <summary>
	/// Order of checks decides the result only if a name sits in more than one list; at present
	/// every listed name appears in just one. Example: witchslots fails the first four lists and
	/// returns CASCADING at the fifth check, and a null name matches no list, since Contains finds
	/// no null entry, so it returns REGULAR.
	/// </summary>
	public static e_SlotBonanzaMachineType getMachineTypeFromName(string machineName)
	{
		if (alwaysWildMachines.Contains(machineName))
		{
			return e_SlotBonanzaMachineType.ALWAYS_WILD;
		}
		else if (expandingMachines.Contains(machineName)) 
		{
			return e_SlotBonanzaMachineType.EXPANDING_WILD;
		}
		else if (comboMachines.Contains(machineName))
		{
			return e_SlotBonanzaMachineType.COMBO;
		}
		else if (burstingMachines.Contains(machineName)) 
		{
			return e_SlotBonanzaMachineType.BURSTING;
		}
		else if (cascadingMachines.Contains(machineName)) 
		{
			return e_SlotBonanzaMachineType.CASCADING;
		}
		else if (extremWildMachines.Contains(machineName))
		{
			return e_SlotBonanzaMachineType.EXTREME_WILD;
		}
		else if (supersonicMachines.Contains(machineName))
		{
			return e_SlotBonanzaMachineType.SUPERSONIC;
		}
		else if (bonusWildMachines.Contains(machineName))
		{
			return e_SlotBonanzaMachineType.BONUS_WILD;
		}
		else if (luckyShuffleMachines.Contains(machineName))
		{
			return e_SlotBonanzaMachineType.LUCKY_SHUFFLE;
		}
		else if (jumboStacksMachines.Contains(machineName))
		{
			return e_SlotBonanzaMachineType.JUMBO_STACKS;
		}
		
		// Reached for every name in none of the lists, such as retrobonanzaslot or farmbonanzaslot
		// from page 0.
		return e_SlotBonanzaMachineType.REGULAR;
	}
}

/*
 * Supplies fixed reel strips for one slot machine through the IConstantReel interface: five arrays
 * of symbol names, one per reel, built anew on every call. SymbolsGeneratorConstReel uses these
 * strips when its constantReel is set. It gives each position a weight of 1, then reads a run of
 * consecutive symbols from a weighted random start, wrapping past the end of the strip. The
 * scatter variant returns the same strips, so free spins draw from reels identical to the normal
 * ones.
 */
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Has no fields; both methods depend only on the literal table below, so every instance yields
	/// equal strips.
	/// </summary>
	public class RomancingTheNileSlots : IConstantReel
	{
		/// <summary>
		/// Empty because the class holds no state to initialise.
		/// </summary>
		public RomancingTheNileSlots()
		{

		}
		
		/// <summary>
		/// Returns a jagged array indexed by reel and then by stop. Each strip's length sets how
		/// many start positions the generator can pick, since setWeightArrayUniform allocates one
		/// weight per entry. Order within a strip matters because generate reads rows symbols
		/// forward from the chosen stop, so neighbours in a strip end up adjacent in the result
		/// column.
		/// </summary>
		public string[][] getConstantReelsDefinitions()
		{
			// A fresh array is built on each call, and this matters because the generator's
			// assignVariableSymbols overwrites any VARIABLE entry in place. These strips hold only
			// NORMAL names, so that loop changes nothing here, and no caller's copy is shared with
			// another's. As a wrap example, take a strip of length 10, start 8 and 3 rows: rows 0
			// and 1 take stops 8 and 9, and row 2 takes 2-1-(10-8-1) = 0, the strip's first entry.
			return new string [][] { 
			new string[] {"NORMAL_7", "NORMAL_3", "NORMAL_11", "NORMAL_8", "NORMAL_1", "NORMAL_9", "NORMAL_10", "NORMAL_3", "NORMAL_11", "NORMAL_10", "NORMAL_5", "NORMAL_7", "NORMAL_11", "NORMAL_9", "NORMAL_10", "NORMAL_6", "NORMAL_7", "NORMAL_12", "NORMAL_11", "NORMAL_3", "NORMAL_7", "NORMAL_9", "NORMAL_8", "NORMAL_11", "NORMAL_3", "NORMAL_9", "NORMAL_11", "NORMAL_2", "NORMAL_12", "NORMAL_10", "NORMAL_5", "NORMAL_11", "NORMAL_7", "NORMAL_9", "NORMAL_6", "NORMAL_11", "NORMAL_10", "NORMAL_8", "NORMAL_9", "NORMAL_7", "NORMAL_3", "NORMAL_12", "NORMAL_10", "NORMAL_4", "NORMAL_12", "NORMAL_7", "NORMAL_9", "NORMAL_11", "NORMAL_6", "NORMAL_10", "NORMAL_12", "NORMAL_7", "NORMAL_2", "NORMAL_10", "NORMAL_9", "NORMAL_4", "NORMAL_11", "NORMAL_9", "NORMAL_10", "NORMAL_6", "NORMAL_11", "NORMAL_7", "NORMAL_9", "NORMAL_11", "NORMAL_10", "NORMAL_4", "NORMAL_7", "NORMAL_10", "NORMAL_1", "NORMAL_9", "NORMAL_10", "NORMAL_6", "NORMAL_11", "NORMAL_10", "NORMAL_5", "NORMAL_9", "NORMAL_11", "NORMAL_12", "NORMAL_10", "NORMAL_6", "NORMAL_7", "NORMAL_12", "NORMAL_11", "NORMAL_3", "NORMAL_7", "NORMAL_9", "NORMAL_8", "NORMAL_10", "NORMAL_6", "NORMAL_9", "NORMAL_11", "NORMAL_2", "NORMAL_12", "NORMAL_10", "NORMAL_5", "NORMAL_11", "NORMAL_7", "NORMAL_9", "NORMAL_6", "NORMAL_11", "NORMAL_10", "NORMAL_6", "NORMAL_9", "NORMAL_7", "NORMAL_6", "NORMAL_12", "NORMAL_10", "NORMAL_4", "NORMAL_12", "NORMAL_7", "NORMAL_9", "NORMAL_11", "NORMAL_6", "NORMAL_8", "NORMAL_10", "NORMAL_7", "NORMAL_2", "NORMAL_12", "NORMAL_9", "NORMAL_4", "NORMAL_11"}, 
			new string[] {"NORMAL_5", "NORMAL_8", "NORMAL_7", "NORMAL_4", "NORMAL_9", "NORMAL_7", "NORMAL_11", "NORMAL_9", "NORMAL_6", "NORMAL_8", "NORMAL_9", "NORMAL_4", "NORMAL_8", "NORMAL_9", "NORMAL_6", "NORMAL_7", "NORMAL_8", "NORMAL_1", "NORMAL_7", "NORMAL_8", "NORMAL_3", "NORMAL_11", "NORMAL_9", "NORMAL_10", "NORMAL_7", "NORMAL_6", "NORMAL_8", "NORMAL_9", "NORMAL_5", "NORMAL_7", "NORMAL_10", "NORMAL_1", "NORMAL_7", "NORMAL_10", "NORMAL_6", "NORMAL_8", "NORMAL_12", "NORMAL_4", "NORMAL_9", "NORMAL_8", "NORMAL_2", "NORMAL_7", "NORMAL_9", "NORMAL_6", "NORMAL_7", "NORMAL_8", "NORMAL_10", "NORMAL_12", "NORMAL_4", "NORMAL_9", "NORMAL_7", "NORMAL_8", "NORMAL_3", "NORMAL_10", "NORMAL_9", "NORMAL_7", "NORMAL_6", "NORMAL_10", "NORMAL_8", "NORMAL_5", "NORMAL_10", "NORMAL_4", "NORMAL_7", "NORMAL_11", "NORMAL_5", "NORMAL_8", "NORMAL_7", "NORMAL_6", "NORMAL_9", "NORMAL_5", "NORMAL_11", "NORMAL_9", "NORMAL_6", "NORMAL_8", "NORMAL_12", "NORMAL_4", "NORMAL_8", "NORMAL_9", "NORMAL_6", "NORMAL_7", "NORMAL_8", "NORMAL_1", "NORMAL_9", "NORMAL_8", "NORMAL_3", "NORMAL_11", "NORMAL_9", "NORMAL_10", "NORMAL_7", "NORMAL_6", "NORMAL_12", "NORMAL_9", "NORMAL_5", "NORMAL_7", "NORMAL_10", "NORMAL_2", "NORMAL_9", "NORMAL_7", "NORMAL_6", "NORMAL_8", "NORMAL_12", "NORMAL_4", "NORMAL_9", "NORMAL_8", "NORMAL_2", "NORMAL_10", "NORMAL_9", "NORMAL_6", "NORMAL_7", "NORMAL_8", "NORMAL_3", "NORMAL_12", "NORMAL_4", "NORMAL_9", "NORMAL_7", "NORMAL_8", "NORMAL_3", "NORMAL_10", "NORMAL_12", "NORMAL_6", "NORMAL_7"}, 
			new string[] {"NORMAL_10", "NORMAL_11", "NORMAL_5", "NORMAL_7", "NORMAL_8", "NORMAL_11", "NORMAL_4", "NORMAL_12", "NORMAL_3", "NORMAL_8", "NORMAL_5", "NORMAL_11", "NORMAL_8", "NORMAL_4", "NORMAL_12", "NORMAL_7", "NORMAL_3", "NORMAL_11", "NORMAL_12", "NORMAL_5", "NORMAL_8", "NORMAL_11", "NORMAL_2", "NORMAL_7", "NORMAL_12", "NORMAL_5", "NORMAL_8", "NORMAL_10", "NORMAL_3", "NORMAL_11", "NORMAL_1", "NORMAL_9", "NORMAL_12", "NORMAL_5", "NORMAL_9", "NORMAL_11", "NORMAL_3", "NORMAL_9", "NORMAL_12", "NORMAL_2", "NORMAL_4", "NORMAL_8", "NORMAL_11", "NORMAL_5", "NORMAL_7", "NORMAL_11", "NORMAL_2", "NORMAL_12", "NORMAL_8", "NORMAL_5", "NORMAL_10", "NORMAL_2", "NORMAL_11", "NORMAL_4", "NORMAL_7", "NORMAL_12", "NORMAL_5", "NORMAL_8", "NORMAL_7", "NORMAL_3", "NORMAL_8", "NORMAL_11", "NORMAL_2", "NORMAL_12", "NORMAL_4", "NORMAL_10", "NORMAL_11", "NORMAL_5", "NORMAL_10", "NORMAL_3", "NORMAL_11", "NORMAL_4", "NORMAL_12", "NORMAL_10", "NORMAL_8", "NORMAL_5", "NORMAL_12", "NORMAL_1", "NORMAL_11", "NORMAL_8", "NORMAL_4", "NORMAL_12", "NORMAL_7", "NORMAL_3", "NORMAL_11", "NORMAL_10", "NORMAL_5", "NORMAL_8", "NORMAL_11", "NORMAL_2", "NORMAL_7", "NORMAL_12", "NORMAL_5", "NORMAL_8", "NORMAL_10", "NORMAL_6", "NORMAL_12", "NORMAL_11", "NORMAL_1", "NORMAL_9", "NORMAL_12", "NORMAL_5", "NORMAL_9", "NORMAL_11", "NORMAL_6", "NORMAL_9", "NORMAL_12", "NORMAL_4", "NORMAL_10", "NORMAL_2", "NORMAL_11", "NORMAL_5", "NORMAL_7", "NORMAL_10", "NORMAL_2", "NORMAL_12", "NORMAL_8", "NORMAL_5", "NORMAL_10", "NORMAL_1", "NORMAL_11", "NORMAL_4", "NORMAL_7", "NORMAL_12", "NORMAL_5"}, 
			new string[] {"NORMAL_3", "NORMAL_12", "NORMAL_1", "NORMAL_10", "NORMAL_6", "NORMAL_9", "NORMAL_2", "NORMAL_11", "NORMAL_5", "NORMAL_12", "NORMAL_3", "NORMAL_11", "NORMAL_6", "NORMAL_8", "NORMAL_4", "NORMAL_9", "NORMAL_3", "NORMAL_11", "NORMAL_5", "NORMAL_8", "NORMAL_2", "NORMAL_12", "NORMAL_3", "NORMAL_11", "NORMAL_4", "NORMAL_10", "NORMAL_1", "NORMAL_8", "NORMAL_6", "NORMAL_11", "NORMAL_3", "NORMAL_10", "NORMAL_1", "NORMAL_7", "NORMAL_5", "NORMAL_8", "NORMAL_2", "NORMAL_11", "NORMAL_5", "NORMAL_10", "NORMAL_4", "NORMAL_12", "NORMAL_3", "NORMAL_11", "NORMAL_1", "NORMAL_9", "NORMAL_5", "NORMAL_11", "NORMAL_2", "NORMAL_10", "NORMAL_3", "NORMAL_12", "NORMAL_5", "NORMAL_8", "NORMAL_2", "NORMAL_10", "NORMAL_3", "NORMAL_12", "NORMAL_5", "NORMAL_9", "NORMAL_4", "NORMAL_11", "NORMAL_2", "NORMAL_10", "NORMAL_3", "NORMAL_12", "NORMAL_1", "NORMAL_10", "NORMAL_4", "NORMAL_8", "NORMAL_2", "NORMAL_10", "NORMAL_5", "NORMAL_12", "NORMAL_2", "NORMAL_11", "NORMAL_6", "NORMAL_8", "NORMAL_4", "NORMAL_9", "NORMAL_3", "NORMAL_8", "NORMAL_5", "NORMAL_10", "NORMAL_7", "NORMAL_2", "NORMAL_11", "NORMAL_6", "NORMAL_12", "NORMAL_4", "NORMAL_9", "NORMAL_8", "NORMAL_6", "NORMAL_11", "NORMAL_10", "NORMAL_3", "NORMAL_12", "NORMAL_7", "NORMAL_5", "NORMAL_8", "NORMAL_9", "NORMAL_1", "NORMAL_11", "NORMAL_10", "NORMAL_4", "NORMAL_12", "NORMAL_7", "NORMAL_3", "NORMAL_8", "NORMAL_9", "NORMAL_5", "NORMAL_11", "NORMAL_4", "NORMAL_10", "NORMAL_12", "NORMAL_3", "NORMAL_8", "NORMAL_5", "NORMAL_11", "NORMAL_2", "NORMAL_10"}, 
			new string[] {"NORMAL_3", "NORMAL_12", "NORMAL_1", "NORMAL_10", "NORMAL_6", "NORMAL_9", "NORMAL_4", "NORMAL_7", "NORMAL_5", "NORMAL_12", "NORMAL_1", "NORMAL_9", "NORMAL_6", "NORMAL_8", "NORMAL_4", "NORMAL_9", "NORMAL_1", "NORMAL_11", "NORMAL_5", "NORMAL_8", "NORMAL_2", "NORMAL_12", "NORMAL_3", "NORMAL_11", "NORMAL_4", "NORMAL_7", "NORMAL_1", "NORMAL_9", "NORMAL_6", "NORMAL_11", "NORMAL_4", "NORMAL_10", "NORMAL_1", "NORMAL_7", "NORMAL_6", "NORMAL_8", "NORMAL_2", "NORMAL_7", "NORMAL_5", "NORMAL_9", "NORMAL_1", "NORMAL_12", "NORMAL_4", "NORMAL_11", "NORMAL_1", "NORMAL_9", "NORMAL_5", "NORMAL_11", "NORMAL_2", "NORMAL_7", "NORMAL_3", "NORMAL_12", "NORMAL_5", "NORMAL_8", "NORMAL_2", "NORMAL_10", "NORMAL_3", "NORMAL_12", "NORMAL_2", "NORMAL_9", "NORMAL_4", "NORMAL_11", "NORMAL_2", "NORMAL_10", "NORMAL_3", "NORMAL_12", "NORMAL_1", "NORMAL_10", "NORMAL_4", "NORMAL_8", "NORMAL_2", "NORMAL_10", "NORMAL_5", "NORMAL_12", "NORMAL_2", "NORMAL_11", "NORMAL_6", "NORMAL_8", "NORMAL_2", "NORMAL_9", "NORMAL_4", "NORMAL_8", "NORMAL_5", "NORMAL_10", "NORMAL_2", "NORMAL_11", "NORMAL_6", "NORMAL_12", "NORMAL_1", "NORMAL_9", "NORMAL_6", "NORMAL_8", "NORMAL_2", "NORMAL_7", "NORMAL_3", "NORMAL_12", "NORMAL_2", "NORMAL_7", "NORMAL_6", "NORMAL_9", "NORMAL_1", "NORMAL_11", "NORMAL_4", "NORMAL_10", "NORMAL_1", "NORMAL_7", "NORMAL_3", "NORMAL_8", "NORMAL_2", "NORMAL_7", "NORMAL_4", "NORMAL_10", "NORMAL_2", "NORMAL_12", "NORMAL_3", "NORMAL_8", "NORMAL_5", "NORMAL_11", "NORMAL_2", "NORMAL_10", "NORMAL_7"}}; 
		}
		
		/// <summary>
		/// The generator's setIsFreeSpin calls this when free spins are switched on, but only if
		/// ConstantReelsDefinitions reports a free-spins reel for the machine tag.
		/// </summary>
		public string[][] getScatterConstantReelsDefinitions()
		{
			// Delegating yields the same symbols in a new allocation, so the free-spin array is
			// separate from the one used in normal spins, and setWeightArrayUniform then resets
			// every weight to 1.
			return getConstantReelsDefinitions();
		}
				
	}
}

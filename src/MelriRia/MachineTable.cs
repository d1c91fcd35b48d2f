/*
 * Describes reel table shape as row and column counts plus per-reel lengths, and lists the named
 * table layouts.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public struct MachineTableDimensions
	{
		public int numOfRows;
		public int numOfColumns;
		/// <summary>
		/// Because this is a list inside a struct, a default-initialized MachineTableDimensions
		/// holds null here.
		/// </summary>
		public List<int> reelLengths;
	}

	public enum MachineTableType
	{
		TABLE_3X5, TABLE_4X5, TABLE_3X3, TABLE_1X3, TABLE_4X4X4X3X2, TABLE_3X4X4X4X3, 
		TABLE_6X6, TABLE_3X3_CLASSIC_RETRO, TABLE_6X4, TABLE_6X5, TABLE_5X5, TABLE_5X6, 
		TABLE_2X4X4X4X2, TABLE_3X3X3X7X7X7
	}
}

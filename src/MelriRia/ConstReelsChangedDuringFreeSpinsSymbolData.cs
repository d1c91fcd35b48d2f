/*
 * Side data holding a reference to one result symbol, tagged with the scatter-change-reel type.
 * The public symbol and reel fields start null and the constructor does not set them.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace MelriRia {
	public class ConstReelsChangedDuringFreeSpinsSymbolData : ISideExperienceSymbolData
	{
		public ResultSymbolData resultSymbolData;
		public Symbol symbol;
		public Reel reel;

		public ConstReelsChangedDuringFreeSpinsSymbolData ( ResultSymbolData resultSymbolData ) { this.resultSymbolData = resultSymbolData; }

		public SideExperienceDataType type { get { return SideExperienceDataType.SCATTER_CHANGE_REEL_EXPERIENCE; } }
	}
}

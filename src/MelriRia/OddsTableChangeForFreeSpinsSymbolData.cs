/*
 * Symbol-level data recording which free-spins odds table was picked, tagged as
 * ODDS_TABLE_CHANGE_DATA.
 */
using UnityEngine;

namespace MelriRia
{
	public class OddsTableChangeForFreeSpinsSymbolData: ISideExperienceSymbolData
	{
		public OddsTableChangeForFreeSpinsSymbolData(OddsTableFreeSpinsDefinition pickedTable) {
			this.pickedTable = pickedTable;

		}
		public OddsTableFreeSpinsDefinition pickedTable  {get;private set;}

		public SideExperienceDataType type {
			get { return SideExperienceDataType.ODDS_TABLE_CHANGE_DATA; }
		}
	}
}

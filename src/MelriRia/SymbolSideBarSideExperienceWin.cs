/*
 * Win record for the side bar: it holds the bar data and a private copy of the per-symbol data,
 * and pays out only when the bar is full.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia{
	public class SymbolSideBarSideExperienceWin : ISideExperienceWin
	{
		private List<ISideExperienceResultData> _sideExperienceResultData;
		public SymbolSideExperienceData data;
		private List<SymbolSideBarSideExperienceData> symbolsSideExperienceData;
		
		public SymbolSideBarSideExperienceWin (SymbolSideExperienceData data, List<SymbolSideBarSideExperienceData> symbolsSideExperienceData)
		{
			this.data = data;
			// Copied here and again on each read, so callers cannot change the stored list.
			this.symbolsSideExperienceData = new List<SymbolSideBarSideExperienceData>(symbolsSideExperienceData);
		}
		
		public List<ISideExperienceResultData> SideExperienceResultData {
			get {
				return this._sideExperienceResultData;
			}
			set {
				_sideExperienceResultData = value;
			}
		}

		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.SYMBOL_SIDEBAR_WIN;
		}

		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}
		
		public long getWinAmount()
		{
			// Exact comparison: progress 1.0 with currentReward 5000 pays 5000, while progress 0.9
			// pays 0.
			if(data.progress == 1.0f){
				return data.currentReward;
			}
			return 0;
		}

		public List<SymbolSideBarSideExperienceData> getSymbolsSideExperienceData(){
			return new List<SymbolSideBarSideExperienceData>(symbolsSideExperienceData);
		}
	}
}

/*
 * Carries respins-left result data as a side-experience win of type RESPIN_LEFT_WIN that reports a
 * win amount of 0.
 */
using System.Collections.Generic;

using UnityEngine;

namespace MelriRia
{
	public class RespinsLeftWin : ISideExperienceWin, IWin
	{
		public RespinsLeftWin(RespinsLeftResultData resultData)
		{
			this.respinsLeftResultData = resultData;
		}

        public RespinsLeftResultData respinsLeftResultData
        {
            get;
            set;
        }

		public WIN_TYPE getWinType()
		{
			return WIN_TYPE.SIDE_EXPERIENCE;
		}
		
		public long getWinAmount()
		{
			return 0L;
		}

		/// <summary>
		/// Not set by the constructor, so it stays null until a caller assigns it.
		/// </summary>
		public List<ISideExperienceResultData> SideExperienceResultData 
		{
			get; set;
		}

		public SIDE_WIN_TYPE getSideWinType()
		{
			return SIDE_WIN_TYPE.RESPIN_LEFT_WIN;
		}
	}
}

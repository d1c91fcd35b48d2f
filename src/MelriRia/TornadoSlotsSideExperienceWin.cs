using System.Collections.Generic;

namespace MelriRia
{
    /// <summary>
    /// Win object that carries the Tornado side data lists to the presentation layer.
    /// </summary>
    public class TornadoSlotsSideExperienceWin : ISideExperienceWin, IWin
    {
        //the amout of wins
        private long winAmount;

        //list of data ofsymbold data for shuffling results
        private List<TornadoSlotsSymbolData> symbolsSideExperienceData;

        //list of middle symbol data
        private List<TornadoSlotsMiddleSymbolData> tornadoMiddleSymbolData;

        //list of symbols that are changed to Sticky version
        private List<TornadoSlotsStickyTransitionSymbolData> tornadoStickySymbolData;

        //flag to know when lines win occured
        private bool isAfterLinesWereShown = false;

        //flag set when the win object is created after the lines win
        public bool isAfterLinesWin;

        /// <summary>
        /// The contructor of the Win object
        /// </summary>
        /// <param name="winAmount"></param>
        /// <param name="symbolsSideExperienceData"></param>
        /// <param name="middleSymbolsDataList"></param>
        /// <param name="tornadoStickySymbolDataList"></param>
        public TornadoSlotsSideExperienceWin(long winAmount, List<TornadoSlotsSymbolData> symbolsSideExperienceData, List<TornadoSlotsMiddleSymbolData> middleSymbolsDataList, List<TornadoSlotsStickyTransitionSymbolData> tornadoStickySymbolDataList)
        {
            this.winAmount = winAmount;
            this.symbolsSideExperienceData = symbolsSideExperienceData;
            this.tornadoMiddleSymbolData = middleSymbolsDataList;
            this.tornadoStickySymbolData = tornadoStickySymbolDataList;
        }

        /// <summary>
        /// Empty contructore -just to set the flag to true on construction of the win object
        /// </summary>
        public TornadoSlotsSideExperienceWin()
        {
            // This constructor leaves the three lists null, so the list getters throw
            // ArgumentNullException on an instance built this way.
            this.isAfterLinesWin = true;
        }

        /// <summary>
        /// return side win type
        /// </summary>
        /// <returns></returns>
        public SIDE_WIN_TYPE getSideWinType()
        {
            return SIDE_WIN_TYPE.TORNADO_SLOTS_WIN;
        }

        /// <summary>
        /// return win type
        /// </summary>
        /// <returns></returns>
        public WIN_TYPE getWinType()
        {
            return WIN_TYPE.SIDE_EXPERIENCE;
        }

        /// <summary>
        /// Return win amount
        /// </summary>
        /// <returns></returns>
        public long getWinAmount()
        {
            return winAmount;
        }

        /// <summary>
        /// adds the experience Data to a relevant win object
        /// </summary>
        /// <param name="spinResult"></param>
        /// <param name="win"></param>
        public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
        {
        }

        /// <summary>
        /// The data that the side experience running return
        /// </summary>
        private List<ISideExperienceResultData> _sideExperienceResultData;
        public List<ISideExperienceResultData> SideExperienceResultData
        {
            get
            {
                return _sideExperienceResultData;
            }
            set
            {
                _sideExperienceResultData = value;
            }
        }


        /// <summary>
        /// Return Symbol Data for shuffling results
        /// </summary>
        /// <returns></returns>
        public List<TornadoSlotsSymbolData> getSymbolsSideExperienceData()
        {
            // A copy is returned, so callers can change their list without changing this object's
            // list.
            return new List<TornadoSlotsSymbolData>(this.symbolsSideExperienceData);
        }

        /// <summary>
        /// Return the Data For Middle Symbol
        /// </summary>
        /// <returns></returns>
        public List<TornadoSlotsMiddleSymbolData> getMiddleSideExperienceData()
        {
            return new List<TornadoSlotsMiddleSymbolData>(this.tornadoMiddleSymbolData);
        }

        /// <summary>
        /// Return the Data For Sticky Symbols
        /// </summary>
        /// <returns></returns>
        public List<TornadoSlotsStickyTransitionSymbolData> getTornadoStickySymbolsData()
        {
            return new List<TornadoSlotsStickyTransitionSymbolData>(this.tornadoStickySymbolData);
        }
    }
}

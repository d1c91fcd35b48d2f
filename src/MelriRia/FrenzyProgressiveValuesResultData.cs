/*
 * Holds values for four jackpot tiers as a side-experience result, tagged
 * FRENZY_PROGRESSIVE_VALUES_DATA. Each tier has a dictionary mapping a long key to a double, plus
 * a base amount, and the object also carries a win position. The constructor sets only the four
 * dictionaries and the win position, so the base amounts stay 0 until assigned. Every property has
 * a public setter, so any holder of the object can replace its values.
 */
using System.Collections.Generic;


namespace MelriRia
{
    public class FrenzyProgressiveValuesResultData : ISideExperienceResultData
    {
        /// <summary>
        /// Stores the dictionary references it is given, not copies, so later changes made through
        /// the caller's dictionaries show here.
        /// </summary>
        public FrenzyProgressiveValuesResultData(Dictionary<long, double> miniJackpotBetIncrecmentAmountDict, 
                                                 Dictionary<long, double> minorJackpotBetIncrecmentAmountDict,
                                                 Dictionary<long, double> majorJackpotBetIncrecmentAmountDict,
                                                 Dictionary<long, double> grandJackpotBetIncrecmentAmountDict,
                                                 SideExperienceWinPosition winPosition)
        {
            MiniJackpotBetIncrecmentAmountDict = miniJackpotBetIncrecmentAmountDict;
            MinorJackpotBetIncrecmentAmountDict = minorJackpotBetIncrecmentAmountDict;
            MajorJackpotBetIncrecmentAmountDict = majorJackpotBetIncrecmentAmountDict;
            GrandJackpotBetIncrecmentAmountDict = grandJackpotBetIncrecmentAmountDict;
            WinPosition = winPosition;
        }

        public Dictionary<long, double> MiniJackpotBetIncrecmentAmountDict
        {
            get;
            set;
        }

        public Dictionary<long, double> MinorJackpotBetIncrecmentAmountDict
        {
            get;
            set;
        }

        public Dictionary<long, double> MajorJackpotBetIncrecmentAmountDict
        {
            get;
            set;
        }

        public Dictionary<long, double> GrandJackpotBetIncrecmentAmountDict
        {
            get;
            set;
        }

        /// <summary>
        /// Not set by the constructor; stays 0 until assigned, like the other three base amounts.
        /// </summary>
        public long MiniJackpotBaseAmount
        {
            get;
            set;
        }

        public long MinorJackpotBaseAmount
        {
            get;
            set;
        }

        public long MajorJackpotBaseAmount
        {
            get;
            set;
        }

        public long GrandJackpotBaseAmount
        {
            get;
            set;
        }

        public SideExperienceWinPosition WinPosition
        {
            get;
            set;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.FRENZY_PROGRESSIVE_VALUES_DATA; }
        }
    }
}

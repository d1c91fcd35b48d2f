/*
 * Precomputes a frenzy bonus by drawing weighted wheel slices. A regular slice draws a multiplier;
 * a multiplier of 0 records the unmultiplied slice value and spins again. A bonus slice draws a
 * pick count and a value for each pick. Jackpot slices take their table reward. Every spin is
 * appended to one shared list that lasts until Reset, and each call returns the sum over that
 * whole list. getBonusResultData and getBonusReportParameters read that list, so they belong after
 * GenerateBonusScore and before Reset.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class FortuneFrenzyBonusScoreGenerator : AbstractFixedOptionScoreGenerator
    {
        private List<FortuneFrenzyWheelResultData> m_WheelResultsList;

        /// <summary>
        /// These values are copied into the slice table when the constructor runs, so changing the
        /// fields later does not change any slice reward.
        /// </summary>
        private long JackpotWinAmount = 0;
        private long Bonus = 0;
        private int[] m_MultiplierValues;
        private int[] m_MultiplierWeights;
        private int[] m_PicksValues;
        private int[] m_PicksWeights;
        private FortuneFrenzyWheelResult[] wheelRerwards;

        private Dictionary<string, string> reportParams;

        public FortuneFrenzyBonusScoreGenerator() : base()
        {
            SetDefaultOdds();
        }

        private void SetDefaultOdds()
        {
            m_WheelResultsList = new List<FortuneFrenzyWheelResultData>();
            // Arguments are weight, type, reward and wheel index, listed in wheel order 0 to 15.
            // The weights total 5499. BONUS slices hold 3444 of that weight and GRAND holds 1.
            wheelRerwards = new FortuneFrenzyWheelResult[] { new FortuneFrenzyWheelResult(15, eFortuneFrenzyRewardType.MINI, JackpotWinAmount, 0),
                                                             new FortuneFrenzyWheelResult(300, eFortuneFrenzyRewardType.REGULAR, 450, 1),
                                                             new FortuneFrenzyWheelResult(900, eFortuneFrenzyRewardType.BONUS, Bonus, 2),
                                                             new FortuneFrenzyWheelResult(180, eFortuneFrenzyRewardType.REGULAR, 700, 3),
                                                             new FortuneFrenzyWheelResult(1, eFortuneFrenzyRewardType.GRAND, JackpotWinAmount, 4),
                                                             new FortuneFrenzyWheelResult(400, eFortuneFrenzyRewardType.REGULAR, 175, 5),
                                                             new FortuneFrenzyWheelResult(1020, eFortuneFrenzyRewardType.BONUS, Bonus, 6),
                                                             new FortuneFrenzyWheelResult(240, eFortuneFrenzyRewardType.REGULAR, 250, 7),
                                                             new FortuneFrenzyWheelResult(6, eFortuneFrenzyRewardType.MAJOR, JackpotWinAmount, 8),
                                                             new FortuneFrenzyWheelResult(240, eFortuneFrenzyRewardType.REGULAR, 400, 9),
                                                             new FortuneFrenzyWheelResult(924, eFortuneFrenzyRewardType.BONUS, 0, 10),
                                                             new FortuneFrenzyWheelResult(200, eFortuneFrenzyRewardType.REGULAR, 300, 11),
                                                             new FortuneFrenzyWheelResult(9, eFortuneFrenzyRewardType.MINOR, JackpotWinAmount, 12),
                                                             new FortuneFrenzyWheelResult(200, eFortuneFrenzyRewardType.REGULAR, 500, 13),
                                                             new FortuneFrenzyWheelResult(600, eFortuneFrenzyRewardType.BONUS, 0, 14),
                                                             new FortuneFrenzyWheelResult(264, eFortuneFrenzyRewardType.REGULAR, 200, 15)
                                                           };


            // Values and weights pair by index, with a total weight of 22. The value 0, weight 2,
            // marks the no-multiplier catch case handled below.
            m_MultiplierValues = new int[] { 2, 3, 4, 5, 0 };
            m_MultiplierWeights = new int[] { 5, 8, 3, 4, 2 };
            // Pick counts pair by index with weights that total 25.
            m_PicksValues = new int[] { 20, 30, 40, 50, 100 };
            m_PicksWeights = new int[] { 5, 6, 6, 5, 3 };

            reportParams = new Dictionary<string, string>();
        }


        public override int GenerateBonusScore()
        {
            FortuneFrenzyWheelResultData wheelResult = new FortuneFrenzyWheelResultData();
            FortuneFrenzyWheelResult result = Tools.getRandomProperty<FortuneFrenzyWheelResult>(wheelRerwards);

            wheelResult.BigWheelPrize = result;

            if (result.Type == eFortuneFrenzyRewardType.REGULAR)
            {
                int multiplierIndex = Tools.getRandomIndexFromWeightsArray(m_MultiplierWeights);
                wheelResult.MultiplierReward = m_MultiplierValues[multiplierIndex];

                // A multiplier of 0 records the base value, for example 450, then recurses. One
                // call can therefore add several entries, and the recursion stops once a non-zero
                // multiplier or a non-regular slice is drawn. The result is the total from the
                // deepest call.
                if (wheelResult.MultiplierReward == 0) //catch bonus
                {
                    wheelResult.Reward = (int)wheelResult.BigWheelPrize.Reward;
                    m_WheelResultsList.Add(wheelResult);

                    return GenerateBonusScore();
                }

                // For example, a 700 slice with a 3x multiplier stores 2100.
                wheelResult.Reward = (int)(result.Reward * m_MultiplierValues[multiplierIndex]);
                m_WheelResultsList.Add(wheelResult);
                return getTotalScore();

            }
            else if (result.Type == eFortuneFrenzyRewardType.BONUS)
            {
                int picksIndex = Tools.getRandomIndexFromWeightsArray(m_PicksWeights);
                // PicksArray refers to the generator's own array, not to a copy.
                wheelResult.PicksArray = m_PicksValues;
                wheelResult.Picks = m_PicksValues[picksIndex];
                int resultsSum = 0;
                // Each pick draws from these six values, whose weights total 26.
                int[] pickValues = new int[] { 10, 20, 40, 75, 100, 300 };
                int[] pickWeights = new int[] { 4, 8, 5, 5, 3, 1 };

                // The reward is the sum of all picks. With 20 picks it falls between 200 and 6000.
                for (int i = 0; i < m_PicksValues[picksIndex]; i++)
                {
                    int pickResultIndex = Tools.getRandomIndexFromWeightsArray(pickWeights);
                    wheelResult.addBonusPickResult(pickValues[pickResultIndex]);
                    resultsSum += pickValues[pickResultIndex];
                }

                wheelResult.Reward = resultsSum;
                m_WheelResultsList.Add(wheelResult);

                return getTotalScore();
            }
            else //jackpot
            {
                // This branch covers MINI, MINOR, MAJOR and GRAND, whose reward is the table value
                // narrowed to int.
                wheelResult.Reward = (int)result.Reward;
                m_WheelResultsList.Add(wheelResult);
                return getTotalScore();
            }
        }

        /// <summary>
        /// The sum covers every spin since the last Reset, not only the latest one.
        /// </summary>
        private int getTotalScore()
        {
            int resultSum = 0;
            foreach (var result in m_WheelResultsList)
            {
                resultSum += result.Reward;
            }

            return resultSum;
        }

        public override IBonusResultData getBonusResultData()
        {
            // The list is copied, so a later Reset does not empty the returned data. The two
            // arrays are shared with the generator.
            return new FortuneFrenzyBonusResultData()
            {
                WheelResultsList = new List<FortuneFrenzyWheelResultData>(m_WheelResultsList),
                WheelRewards = wheelRerwards,
                MultiplierValues = m_MultiplierValues
            };
        }

        public override Dictionary<string, string> getBonusReportParameters()
        {
            // Reads the most recent spin, so the list must not be empty. Because it uses Add, a
            // second call before Reset throws on the duplicate "type" key.
            reportParams.Add("type", m_WheelResultsList[m_WheelResultsList.Count - 1].BigWheelPrize.Type.ToString());
            return new Dictionary<string, string>(reportParams);
        }

        /// <summary>
        /// Must run between bonuses; otherwise new spins add to the old totals and the report key
        /// collides.
        /// </summary>
        public override void Reset()
        {
            m_WheelResultsList.Clear();
            reportParams.Clear();
        }

        /// <summary>
        /// One wheel slice: its draw weight, reward type, base reward and position on the wheel.
        /// </summary>
        public class FortuneFrenzyWheelResult : IWeightedProperty
        {
            public FortuneFrenzyWheelResult(int odds, eFortuneFrenzyRewardType type, long reward, int index)
            {
                Weight = odds;
                Type = type;
                Reward = reward;
                RewardIndex = index;
            }

            public int Weight { get; private set; }

            public eFortuneFrenzyRewardType Type { get; private set; }

            public long Reward { get; private set; }

            public int RewardIndex { get; private set; }

        }

        public enum eFortuneFrenzyRewardType
        {
            /// <summary>
            /// CASH and WIN are aliases of REGULAR, so they take the regular branch.
            /// </summary>
            REGULAR, MINOR, MINI, MAJOR, GRAND, BONUS, CASH = REGULAR, WIN = REGULAR
        }
    }
}

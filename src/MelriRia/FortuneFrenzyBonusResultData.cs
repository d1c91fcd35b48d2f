/*
 * Data carrier for one frenzy bonus. It holds the ordered wheel results to replay, the wheel slice
 * table and the multiplier values, and it always reports the frenzy result type.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class FortuneFrenzyBonusResultData : IBonusResultData
    {

        public FortuneFrenzyBonusResultData()
        {

        }

        public eBonusResultDataType Type
        {
            get { return eBonusResultDataType.FRENZY_BONUS_RESULT_DATA; }
        }

        public List<FortuneFrenzyWheelResultData> WheelResultsList {get; set;}

        public FortuneFrenzyBonusScoreGenerator.FortuneFrenzyWheelResult[] WheelRewards { get; set; }

        public int[] MultiplierValues { get; set; }

    }
}

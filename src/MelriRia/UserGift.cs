/*
 * Stage data holding a gift's free-spin count and bet, tagged USER_GIFT for type dispatch.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class UserGift : IStageData
    {
        public List<string> stages { get; set; }
        public int freeSpins;
        public int bet;

        public eStageDataType getStageDataType()
        {
            return eStageDataType.USER_GIFT;
        }
    }
}

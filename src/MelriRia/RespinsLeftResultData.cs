/*
 * Result data reporting how many respins are left and whether the current one is the first. It is
 * tagged RESPINS_LEFT, and both values stay settable after construction.
 */
namespace MelriRia
{
    public class RespinsLeftResultData : ISideExperienceResultData
    {
        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.RESPINS_LEFT; }
        }

        public RespinsLeftResultData(int numOfRespinsLeft, bool isFirstRespin)
        {
            NumOfRespinsLeft = numOfRespinsLeft;
            IsFirstRespin = isFirstRespin;
        }
        public int NumOfRespinsLeft { get; set; }
        public bool IsFirstRespin { get; set; }
    }
}

/*
 * Marker result data added to a result set when its scatters received generated free-spin numbers;
 * it holds no values, only its data type.
 */
namespace MelriRia
{
    public class FreeSpinNumberGeneratorResultData : ISideExperienceResultData
    {
        public FreeSpinNumberGeneratorResultData()
        {
            
        }

        public SideExperienceDataType type
        {
            get 
            {
                return SideExperienceDataType.FREE_SPIN_NUMBER_GENERATOR;
            }
        }
    }
}

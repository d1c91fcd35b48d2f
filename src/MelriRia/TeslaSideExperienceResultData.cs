namespace MelriRia
{

    /// <summary>
    /// General result data of a side experience
    /// </summary>
    public class TeslaSideExperienceResultData : ISideExperienceResultData
    {
        /// <summary>
        /// Marks this result data as tesla data; hasSpecialFeature is not set here.
        /// </summary>
        public TeslaSideExperienceResultData() { }

        public bool hasSpecialFeature;


        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.TESLA_DATA; }
        }
    }
}

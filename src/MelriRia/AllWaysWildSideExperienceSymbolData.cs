/*
 * Marker that AllWaysWildSideExperience attaches to each cell it turns wild. It is tagged
 * ALL_WAYS_WILD_EXPERIENCE and holds a settable symbol reference.
 */
namespace MelriRia
{
    public class AllWaysWildSideExperienceSymbolData : ISideExperienceSymbolData
    {
        Symbol m_Symbol;

        public AllWaysWildSideExperienceSymbolData()
        {
        }

        public Symbol Symbol
        {
            get
            {
                return m_Symbol;
            }
            set
            {
                m_Symbol = value;
            }
        }

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.ALL_WAYS_WILD_EXPERIENCE;
            }
        }
    }
}

/*
 * Marks a result symbol as taking part in a challenge, and holds the Symbol that the reel hook
 * later links to it.
 */
namespace MelriRia {
public class SymbolCollectionChallengeSymbolData : IChallengeSymbolData, ISideExperienceSymbolData {
        private Symbol m_symbol;

        public SideExperienceDataType type {
            get { 
            return SideExperienceDataType.CHALLENGE_EXPERIENCE; 
        }
    }

    public Symbol Symbol {
            get { 
            return m_symbol; 
        }
        set { 
            m_symbol = value; 
        }
    }
}
}

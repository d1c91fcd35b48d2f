/*
 * Per-symbol genie data attached to a result symbol. It stores the item and symbol identifiers,
 * the Symbol object it applies to, and whether the genie should change it. The director collects
 * the instances whose flag is set, and the displayer reads Symbol from each.
 */
using UnityEngine;

namespace MelriRia
{
	public class GenieSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public string m_origItemIdentifier;
		public int m_origSymbolIdentifier;
		public Symbol m_symbol;

		private bool m_isNeedsToBeChanged;

		public GenieSideExperienceSymbolData()
		{
		}

		public bool IsNeedsToBeChanged
		{
			get
			{
				return m_isNeedsToBeChanged;
			}
			set
			{
				m_isNeedsToBeChanged = value;
			}
		}

		// Wild original symbol
		public int OrigSymbolIdentifier
		{
			get
			{
				return m_origSymbolIdentifier;
			}
			set
			{
				m_origSymbolIdentifier = value;
			}
		}

		// Wild original symbol
		public string OrigItemIdentifier
		{
			get
			{
				return m_origItemIdentifier;
			}
			set
			{
				m_origItemIdentifier = value;
			}
		}

		public Symbol Symbol
		{
			get
			{
				return m_symbol;
			}
			set
			{
				m_symbol = value;
			}
		}

        /// <summary>
        /// Initialising always sets the change flag to true along with the identifiers, while a new
        /// instance starts with it false.
        /// </summary>
        public void initSymbolData(string origItemIdentifier, int origSymbolIdentifier)
        {
            m_origItemIdentifier = origItemIdentifier;
            m_origSymbolIdentifier = origSymbolIdentifier;
            m_isNeedsToBeChanged = true;
        }

       public SideExperienceDataType type
        {
            get
            {
				return SideExperienceDataType.GENIE_SIDE_EXPERIENCE;
            }
        }
	}
}

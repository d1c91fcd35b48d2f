/*
 * Marker that BunnyHopSideExperience attaches to the dice cell that triggered a roll. It is tagged
 * BUNNY_HOP_DATA and holds a settable symbol reference.
 */
using UnityEngine;

namespace MelriRia
{
    public class BunnyHopSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public BunnyHopSideExperienceSymbolData()
        {
        }

        public Symbol symbol { get; set; }

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.BUNNY_HOP_DATA;
            }
        }
    }
}

/*
 * Per-symbol data for the wolf feature. It marks scatters that become wilds, wilds that keep a
 * normal look along with their original ids, and collectable symbols with their coin value.
 */
using UnityEngine;

namespace MelriRia
{
    public class NightOfTheWolfSideExperienceSymbolData :ISideExperienceSymbolData
    {
		public bool shouldTurnWild;
		public bool isWildButShouldLookNormal;
		public int originalSymbolIdentifier;
		public string originalItemIdentifier;


		public  Symbol symbol;
		public Reel reelObject;

		public bool isCollectable;
        public double collectValueForSymbol;
        public GameObject valueLayer;

        public SideExperienceDataType type {
            get { return SideExperienceDataType.NIGHT_OF_THE_WOLF; }
        }
    }
}

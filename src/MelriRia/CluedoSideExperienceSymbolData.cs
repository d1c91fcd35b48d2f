/*
 * Marker attached to each character symbol of a spin that has enough of them. CluedoSideExperience
 * uses the no-argument constructor, so the identifier properties stay at their defaults there.
 * Symbol and Reel are not set here.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace MelriRia
{
	public class CluedoSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public CluedoSideExperienceSymbolData()
		{

		}

		public CluedoSideExperienceSymbolData(string itemIdentifier, OddsData.SYMBOLS symbolIdentifier)
		{
			this.symbolIdentifier = symbolIdentifier;
			this.itemIdentifier = itemIdentifier;
		}

		OddsData.SYMBOLS symbolIdentifier
		{
			set;
			get;
		}

		string itemIdentifier
		{
			set;
			get;
		}

		public Symbol Symbol
		{
			get;
			set;
		}

		public Reel Reel
		{
			get;
			set;
		}

		public SideExperienceDataType type
		{
			get
			{
				return SideExperienceDataType.CLUEDO;
			}
		}
    }
}

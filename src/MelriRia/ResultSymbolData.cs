/*
 * Describes one symbol in a spin result: its item identifier, a primary symbol id kept alongside
 * its enum form, the secondary symbol types it also counts as, and attached side-experience data.
 * IsOfType checks membership against the secondary types first and the primary enum second. The
 * setSymbolDimensions overloads overwrite the identity and secondary types from another source but
 * leave side-experience data in place.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class ResultSymbolData
	{
		public string itemIdentifier;
		public List<OddsData.SYMBOLS> _secondarySymbols = new List<OddsData.SYMBOLS>();
		public List<ISideExperienceSymbolData> sideExperiences = new List<ISideExperienceSymbolData>();

		private int _symbolIdentifier;
		private OddsData.SYMBOLS symbolEnum;

		private ResultSymbolData()
		{ }
		public ResultSymbolData(string itemIdentifier, int symbolIdentifier, List<OddsData.SYMBOLS> secondarySymbols)
		{
			this.itemIdentifier = itemIdentifier;
			this.symbolIdentifier = symbolIdentifier;
			// The secondary list is copied, so later changes to the caller's list do not reach
			// this object.
			this._secondarySymbols = new List<OddsData.SYMBOLS>(secondarySymbols);

		}

		public int symbolIdentifier
		{
			get { return _symbolIdentifier; }
			// Any int is accepted and cast to the enum without range checks, so symbolEnum always
			// mirrors the last value set.
			set
			{
				_symbolIdentifier = value;
				this.symbolEnum = (OddsData.SYMBOLS)_symbolIdentifier;
			}
		}

		public bool IsOfType(OddsData.SYMBOLS symbolType)
		{
									
			if (_secondarySymbols != null && 0 < _secondarySymbols.Count
			    && _secondarySymbols.Contains(symbolType)) 
			{
				return true;
			}
			return this.symbolEnum == symbolType;


		}

		public void AddSideExperienceData(ISideExperienceSymbolData sideExperienceData)
		{
			this.sideExperiences.Add(sideExperienceData);
		}

		public void ClearSideExperienceData()
		{
			this.sideExperiences.Clear();
		}


		public void setSymbolDimensions(SymbolDimensions dimensions)
		{
			this.itemIdentifier = dimensions.itemIdentifier;
			this.symbolIdentifier = (int)dimensions.symbolIdentifier;
			this._secondarySymbols = new List<OddsData.SYMBOLS>(dimensions.secondaryIdentifiers);

		}
		public void setSymbolDimensions(ResultSymbolData other_data)
		{
			this.itemIdentifier = other_data.itemIdentifier;
			this.symbolIdentifier = other_data.symbolIdentifier;
			this._secondarySymbols = new List<OddsData.SYMBOLS>(other_data._secondarySymbols);

		}
	}
}

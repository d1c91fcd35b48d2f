/*
 * Per-symbol data pack that marks a result symbol for swapping and carries what the animation
 * needs: the method, the original identifiers and, for singular swaps, the target and end symbols.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia{

	public class SymbolSwappingSideExperienceSymbolData : ISideExperienceSymbolData{
		public bool shouldChangeSymbol;
		public string originalItemIdentifier;
		public int originalSymbolIdentifier;
		/// <summary>
		/// symbol, swappingSymbol and symbolNames are not set by the constructor; the animation
		/// controller reads symbol and swappingSymbol, so they need values before it runs.
		/// </summary>
		public Symbol symbol;
		public List <string> symbolNames;
		public GameObject swappingSymbol;
		public e_swappingMethod swappingMethod;
		/// <summary>
		/// Filled only by setSingularSymbolToTurnTo.
		/// </summary>
		public string uniformSymbolToChangeTo;
		/// <summary>
		/// The animation controller parses this as an OddsData.SYMBOLS name or number.
		/// </summary>
		public string endSymbol;

		public SymbolSwappingSideExperienceSymbolData(bool shouldChangeSymbol, string originalItemIdentifier, int originalSymbolIdentifier, e_swappingMethod swappingMethod){
			this.shouldChangeSymbol = shouldChangeSymbol;
			this.originalItemIdentifier = originalItemIdentifier;
			this.originalSymbolIdentifier = originalSymbolIdentifier;
			this.swappingMethod = swappingMethod;
		}

		public SideExperienceDataType type {
			get{
				return SideExperienceDataType.SYMBOL_SWAPPING_EXPERIENCE;
			}
		}
		public void setSingularSymbolToTurnTo(string symbolToSwapTo){
			uniformSymbolToChangeTo = symbolToSwapTo;
		}
		public void setSymbolToGoBackToAfterTransition(string endSymbol){
			this.endSymbol = endSymbol;
		}
	}
}

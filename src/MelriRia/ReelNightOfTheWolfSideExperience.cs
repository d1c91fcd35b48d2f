/*
 * Prepares each result symbol on one reel for the side feature, using only entries of the
 * NIGHT_OF_THE_WOLF type. For such an entry it may give a wild symbol its normal sprites back and
 * attach a value label to a collectable symbol. It also records the symbol and reel on the data
 * object, which the displayer later reads to place wild overlays and animate collection. The
 * remaining interface members have empty bodies or return a constant.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelriRia
{
	public class ReelNightOfTheWolfSideExperience : ISideExperienceOnReel
	{
		private MachineSettings m_machineSettings;
		private Reel reelObject;

		private GameObject symbolValuePrefab;

		public ReelNightOfTheWolfSideExperience(MachineSettings machineSettings, Reel reel)
		{
			m_machineSettings = machineSettings;
			reelObject = reel;

			// Loaded once for each reel instance and reused for every value label.
			symbolValuePrefab = ResourceManager.sharedManager.LoadPrefab("SymbolValuePrefab", machineSettings.MACHINE_TAG);
		}

		public void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData)
		{
			foreach (var sideExperienceData in symbolData.sideExperiences)
			{
				if (sideExperienceData.type == SideExperienceDataType.NIGHT_OF_THE_WOLF)
				{
					NightOfTheWolfSideExperienceSymbolData data = (NightOfTheWolfSideExperienceSymbolData)sideExperienceData;

					if (data.isWildButShouldLookNormal)
					{
						string identifier = data.originalItemIdentifier;
						int originalSymbolIdentifier = data.originalSymbolIdentifier;

						// Removes two characters starting at the last underscore, so "A_W" becomes
						// "A". The identifier needs an underscore followed by at least one
						// character, or Remove throws.
						List<string> normalSymbolNames = this.m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(identifier.Remove(identifier.LastIndexOf("_"), 2));

						symbol.setSymbol(originalSymbolIdentifier, normalSymbolNames, m_machineSettings.HEIGHT_CONFIGURATION);
					}

					if (data.isCollectable)
					{
						GameObject newValueLayer = UnityEngine.Object.Instantiate(symbolValuePrefab);
						// Placed 4.4 along z from the symbol; collection later moves it back 5 in
						// local z.
						newValueLayer.transform.position = symbol.transform.position + new Vector3(0f, 0f, 4.4f);
						newValueLayer.GetComponentInChildren<TextMeshPro>().text = Tools.convertToThreeDigitWithDecimal((float)data.collectValueForSymbol);
						data.valueLayer = newValueLayer;
						// Parented after positioning so the label moves with its symbol until
						// collection detaches it.
						newValueLayer.transform.parent = symbol.transform;
					}

					// Set for every entry of this type, including symbols that are neither wild
					// nor collectable.
					data.symbol = symbol;
					data.reelObject = reelObject;
				}
			}
		}

		public void Reset()
		{
		}

		public void OnReelMovementStop(int reelIndex)
		{
		}

		/// <summary>
		/// Returns true for every reel.
		/// </summary>
		public bool shouldAnimateReel(ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
		{
			return true;
		}

		public void modifyReelBeforeAnimation(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
		{
		}

		public void HandleStripList(List<Symbol> stripList)
		{
		}

		public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
		{
		}
	}
}

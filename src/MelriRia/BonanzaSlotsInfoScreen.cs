/*
 * Fills a slot game's info panel from a sprite collection and a pay table. setSymbolSprites first
 * chooses between the single and the tall wild display, then skins each active child sprite by its
 * parent's name. setPayValues creates a description prefab for each of eight normal symbols under
 * the matching itemsArray slot and writes that symbol's bet multipliers into it, highest first,
 * one per line.
 */
using UnityEngine;
using System;

namespace MelriRia
{
	public class BonanzaSlotsInfoScreen : MonoBehaviour, IInfoScreen
	{
		private const int PAYTABLE_MAX_POSSIBLE_MATCHES_ARRAY_POSITION = 4;	// index of best possible payout

		public GameObject descriptionFourLinesPrefab;
		public GameObject descriptionThreeLinesPrefab;
		public GameObject[] itemsArray;
		public GameObject tall_wild;
		public GameObject wild;

		#region target 3.2
		public void setSymbolSprites(tk2dSpriteCollectionData collection)
		{
			int wildCounter = 1;
			// Either tall wild frame being present switches the panel to the tall wild. This must
			// happen before the child search below, because that search returns only sprites on
			// active objects.
			if (collection.spriteExists("wild_01") || collection.spriteExists("wild_02"))
			{
				this.wild.SetActive(false);
				this.tall_wild.SetActive(true);
			}

			tk2dSprite[] sprites = this.gameObject.GetComponentsInChildren<tk2dSprite>(false);
			foreach(tk2dSprite spriteToInitialize in sprites)
			{
				// Sprites are matched by their parent's name, so every sprite here needs a parent.
				// Tall wild pieces get wild_01, wild_02 and so on in hierarchy order, while the
				// other listed names are used directly as sprite names.
				string objectName = spriteToInitialize.gameObject.transform.parent.gameObject.name;

				if (objectName.Equals("tall_wild") && this.tall_wild.activeSelf)
				{
					spriteToInitialize.SetSprite(collection, "wild_0" + wildCounter);
					wildCounter++;
				}
				else if (objectName.Contains("item") || objectName.Equals("wild") || objectName.Equals("bonus") || objectName.Equals("scatter") || objectName.Equals("jackpot"))
				{
					spriteToInitialize.SetSprite(collection, objectName);
				}


			}
		}

		public void setPayValues(IPayTable paytable)
		{
			OddsData.SYMBOLS[] availableItems = new OddsData.SYMBOLS[]
			{
				OddsData.SYMBOLS.NORMAL_1,
				OddsData.SYMBOLS.NORMAL_2,
				OddsData.SYMBOLS.NORMAL_3,
				OddsData.SYMBOLS.NORMAL_4,
				OddsData.SYMBOLS.NORMAL_5,
				OddsData.SYMBOLS.NORMAL_6,
				OddsData.SYMBOLS.NORMAL_7,
				OddsData.SYMBOLS.NORMAL_8,
			};

			// Symbol i is paired with itemsArray[i], so itemsArray needs at least eight entries. A
			// symbol with anything other than three or four paying entries is logged, and its slot
			// gets no prefab.
			for (int i = 0; i < 8; i++)
			{
				GameObject prefab = null;
				int paytableLineNumber = getNumberOfPayingLinesForSymbol(availableItems[i], paytable);
				if (paytableLineNumber == 3)
				{
					prefab = (GameObject)Instantiate(this.descriptionThreeLinesPrefab, new Vector3(0, 0, 0), Quaternion.identity);
				}
				else if (paytableLineNumber == 4)
				{
					prefab = (GameObject)Instantiate(this.descriptionFourLinesPrefab, new Vector3(0, 0, 0), Quaternion.identity);
				}
				else
				{
					LogManager.sharedManager.LogError("There was an invalid number of paying lines for symbol: " + availableItems[i].ToString());
					continue;
				}
				prefab.transform.SetParent(this.itemsArray[i].transform, false);

				TMPro.TextMeshPro values = getValuesObject(prefab);
				values.text = string.Empty;

				// initialize the values
				// all items have 4 matches so fill up that value
				values.text += paytable.getPayTableValue(availableItems[i], PayTableValue.PayTableValueType.BET_MULTIPLIER, PAYTABLE_MAX_POSSIBLE_MATCHES_ARRAY_POSITION).ToString();

				// Index 4 is written first, then lower indices until paytableLineNumber values are
				// shown. With 3 paying entries j runs 3, 2, giving indices 4, 3, 2; with 4 it runs
				// 3, 2, 1.
				for (int j = PAYTABLE_MAX_POSSIBLE_MATCHES_ARRAY_POSITION - 1; j > PAYTABLE_MAX_POSSIBLE_MATCHES_ARRAY_POSITION - paytableLineNumber; j--)
				{
					values.text += "\\n" + paytable.getPayTableValue(availableItems[i], PayTableValue.PayTableValueType.BET_MULTIPLIER, j).ToString();
				}
			}
		}

		private int getNumberOfPayingLinesForSymbol(OddsData.SYMBOLS symbol, IPayTable paytable)
		{
			int numberOfLines = 0;
			// Counts every index from 0 to 4 whose bet multiplier is above zero; for example,
			// multipliers 0, 0, 5, 10, 50 give 3.
			for (int i = PAYTABLE_MAX_POSSIBLE_MATCHES_ARRAY_POSITION; i >= 0; i--)
			{
				if (paytable.getPayTableValue(symbol, PayTableValue.PayTableValueType.BET_MULTIPLIER, i) > 0)
				{
					numberOfLines++;
				}
			}

			return numberOfLines;
		}

		private TMPro.TextMeshPro getValuesObject(GameObject parent)
		{
			// Returns the first TextMeshPro below the prefab whose object is named values, or null
			// if there is none.
			TMPro.TextMeshPro[] valueObjects = parent.GetComponentsInChildren<TMPro.TextMeshPro>();
			foreach (TMPro.TextMeshPro valueObject in valueObjects)
			{
				if (valueObject.gameObject.name == "values")
				{
					return valueObject;
				}
			}
			return null;
		}
		#endregion
	}
}

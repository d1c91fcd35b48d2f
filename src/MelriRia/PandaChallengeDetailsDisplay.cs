/*
 * Fills the challenge details tab: a header, a description and an icon, chosen by challenge type
 * from a list edited in the inspector. The description is the end text once the highest milestone
 * is reached, and otherwise the info text with the current band width and the symbol name filled
 * in. Collection challenges spawn a scaled-down live symbol in place of the type sprite.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia {
    public class PandaChallengeDetailsDisplay : MonoBehaviour, IChallengeDetailsDisplay {

		/// <summary>
		/// One inspector entry per challenge type. The text fields use the {target} and {symbol}
		/// placeholders that Display replaces.
		/// </summary>
		[Serializable]
		public class ChallengeTypeDescription {
			public eChallengeType challengeType;
			public string challengeTitleDescripiton;
			public string challengeInfo;
			public string challengeEndText;
		}

		public GameObject tabHeaderTextObject;
		public GameObject tabDescritpionTextObject;
		public GameObject symbolLocation;
		public tk2dSprite descriptionSprite;
		public List<ChallengeTypeDescription> description = new List<ChallengeTypeDescription>();

		private ITextComponent tabHeaderText;
		private ITextComponent tabDescriptionText;

		private void Awake() {
			tabHeaderText = tabHeaderTextObject.GetComponent (typeof(ITextComponent)) as ITextComponent;
			tabDescriptionText = tabDescritpionTextObject.GetComponent (typeof(ITextComponent)) as ITextComponent;
		}

		/// <summary>
		/// Each displayed challenge type needs an entry in description. Find returns null when none
		/// matches, and the header assignment would then throw. The entry found is the first match.
		/// The milestone list needs at least three targets.
		/// </summary>
		public void Display(ChallengeConstructorData challengeData, SymbolSpritesDefinitions symbolSpriteDefinitions, string resourceRequestTag) {
			
			ChallengeTypeDescription description = this.description.Find (x => x.challengeType == challengeData.ChallengeType);

			tabHeaderText.text = description.challengeTitleDescripiton;

			bool isComplete = completedHighestTarget (challengeData);
			if (isComplete) {
				// The end text takes only {symbol}. A {target} placeholder here would be left as
				// written.
				tabDescriptionText.text = description.challengeEndText.Replace ("{symbol}", challengeData.symbolToCollect.ToString ());
			} else {
				int valueForInfo = getTargetValue (challengeData);
				string challengeInfo = description.challengeInfo.Replace ("{target}", valueForInfo.ToString ());
				challengeInfo = challengeInfo.Replace ("{symbol}", challengeData.symbolToCollect.ToString ());
				tabDescriptionText.text = challengeInfo;
			}

			if (challengeData.ChallengeType == eChallengeType.SYMBOL_COLLECTION_CHALLENGE) {
				GameObject symbolPrefab = ResourceManager.sharedManager.LoadPrefab("Symbol", resourceRequestTag);
				GameObject newSymbolGo = GameObject.Instantiate(symbolPrefab) as GameObject;
				newSymbolGo.transform.parent = symbolLocation.transform;
				newSymbolGo.transform.position = symbolLocation.transform.position;
				Symbol newSymbol = newSymbolGo.GetComponent<Symbol>();
				newSymbol.sprite.SetSprite(symbolSpriteDefinitions.GetSymbolSpriteNames((OddsData.SYMBOLS) challengeData.symbolToCollect)[0]);
				descriptionSprite.gameObject.SetActive(false);
				// Shrinks the spawned symbol to three quarters of its size to fit the tab.
				newSymbol.transform.localScale = Vector3.one * 0.75f;

			} else if (descriptionSprite != null) {
				descriptionSprite.SetSprite(challengeData.ChallengeType.ToString());
			}
		}

		public GameObject getGameObject() {
			return this.gameObject;
		}

		/// <summary>
		/// Returns the width of the current milestone band. With targets 10, 25 and 50: accumulated
		/// 12 gives 15, and accumulated 25 or more gives 25.
		/// </summary>
		private int getTargetValue(ChallengeConstructorData challengeData) {

			if (challengeData.accumulated >= challengeData.targetMilestones[1].target) {
				return challengeData.targetMilestones[2].target - challengeData.targetMilestones[1].target;
			} else if (challengeData.accumulated >= challengeData.targetMilestones[0].target) {
				return challengeData.targetMilestones[1].target - challengeData.targetMilestones[0].target;
			}
				
			return challengeData.targetMilestones[0].target;
		}

		private bool completedHighestTarget(ChallengeConstructorData challengeData) {
			if (challengeData.accumulated >= challengeData.targetMilestones[2].target) {
				return true;
			}

			return false;
		}

    }
}

/*
 * Builds the challenge intro popup: it fills in the instructions text and an icon for the
 * challenge, and closes when the player taps the go button. The text depends on how far the
 * accumulated count has reached through the three milestone targets. Collection challenges show a
 * spawned symbol instead of the type sprite. Create runs SetupChallenge after instantiation, so
 * Awake has already bound the text component and the button handler.
 */
using UnityEngine;
using System;

namespace MelriRia {
public class ChallengeOpenScreen : MonoBehaviour {

		public GameObject m_InstructionsTextObject;
		public tk2dUIItem m_GoButton;
		public GameObject challengeSymbolLocation;
		public tk2dSprite challengeTypeSprite;
		private ITextComponent m_InstructionsText;
		/// <summary>
		/// Public, and assigned by the caller after Create. It may stay null.
		/// </summary>
		public Action onGoClick;
		private Screen m_screen;

		public static ChallengeOpenScreen Create(ChallengeConstructorData challengeConstructorData,SymbolSpritesDefinitions symbolSpriteDefinitions, string requestTag) {
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("ChallengeOpenScreen", requestTag);
			GameObject obj = UnityEngine.Object.Instantiate (prefab) as GameObject;
			ChallengeOpenScreen challengeOpenScreen = obj.GetComponent<ChallengeOpenScreen> ();
			challengeOpenScreen.SetupChallenge (challengeConstructorData, symbolSpriteDefinitions, requestTag);
			return challengeOpenScreen;
		}
		
		private void Awake() {
			m_InstructionsText = m_InstructionsTextObject.GetComponent(typeof(ITextComponent)) as ITextComponent;
			m_GoButton.OnClick += onClickGoButton;
			m_screen = GetComponent<Screen>();
		}

		/// <summary>
		/// Moves only the depth of the popup and keeps its x and y.
		/// </summary>
		private void Start() {
			transform.position = new Vector3(transform.position.x, transform.position.y, -17);
		}
		
		/// <summary>
		/// Unlike the complete screen, the callback is handed to Close here instead of running
		/// before it.
		/// </summary>
		private void onClickGoButton() {
			m_screen.Close(() => {
				if(onGoClick != null)
				onGoClick();
			});
		}

		/// <summary>
		/// The milestone list needs at least three entries, because indexes 0 to 2 are read. Once
		/// accumulated reaches the third target, the fixed end text replaces the formatted info
		/// string. Otherwise the info string gets the current band width as its {0}.
		/// </summary>
		public void SetupChallenge(ChallengeConstructorData challengeData, SymbolSpritesDefinitions symbolSpriteDefinitions, string resourceRequestTag) {
			int valueForInfo = getValueForInfo (challengeData);
			bool isComplete = checkLastMilestoneCompleted (challengeData);
			if (isComplete) {
				m_InstructionsText.text = getEndChallengeText (challengeData);
			} else {
				m_InstructionsText.text = string.Format (challengeData.info, valueForInfo);
			}

			// Collection challenges get a live Symbol, parented and placed at the marker, using
			// the first sprite name defined for that symbol. The type sprite is hidden. Other
			// types reuse the type sprite, named after the enum value, and skip it when the sprite
			// is not assigned.
			if (challengeData.ChallengeType == eChallengeType.SYMBOL_COLLECTION_CHALLENGE) {
				GameObject symbolPrefab = ResourceManager.sharedManager.LoadPrefab("Symbol", resourceRequestTag);
				GameObject newSymbolGo = GameObject.Instantiate(symbolPrefab) as GameObject;
				newSymbolGo.transform.parent = challengeSymbolLocation.transform;
				newSymbolGo.transform.position = challengeSymbolLocation.transform.position;
				Symbol newSymbol = newSymbolGo.GetComponent<Symbol>();
				newSymbol.sprite.SetSprite(symbolSpriteDefinitions.GetSymbolSpriteNames((OddsData.SYMBOLS) challengeData.symbolToCollect)[0]);
				challengeTypeSprite.gameObject.SetActive(false);
			} else if (challengeTypeSprite != null) {
				challengeTypeSprite.SetSprite(challengeData.ChallengeType.ToString());
			}
		}

		/// <summary>
		/// Returns the width of the milestone band that the count is in, not what is left of it.
		/// With targets 10, 25 and 50: accumulated 3 gives 10, accumulated 12 gives 25 − 10 = 15,
		/// and accumulated 30 or more gives 50 − 25 = 25.
		/// </summary>
		private int getValueForInfo(ChallengeConstructorData challengeData) {
			if (challengeData.accumulated >= challengeData.targetMilestones[1].target) {
				return challengeData.targetMilestones[2].target - challengeData.targetMilestones[1].target;
			} else if (challengeData.accumulated >= challengeData.targetMilestones[0].target) {
				return challengeData.targetMilestones[1].target - challengeData.targetMilestones[0].target;
			}

			return challengeData.targetMilestones[0].target;
		}

		private bool checkLastMilestoneCompleted(ChallengeConstructorData challengeData) {
			if (challengeData.accumulated >= challengeData.targetMilestones[2].target) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Challenge types not listed here get an empty string, which leaves the instructions
		/// blank.
		/// </summary>
		private string getEndChallengeText(ChallengeConstructorData challengeData) {
			switch (challengeData.ChallengeType) {
			case eChallengeType.WIN_WITH_WILD_CHALLENGE:
				return "WIN WITH A WILD SYMBOL TO PROGRESS IN THE LEADERBOARD";
			case eChallengeType.WINNING_STREAKS_CHALLENGE:
				return "WIN TWO SPINS IN A ROW TO PROGRESS IN THE LEADERBOARD";
			case eChallengeType.WINNING_SPINS_CHALLENGE:
				return "SPIN WINNING SPINS TO PROGRESS IN THE LEADERBOARD";
			case eChallengeType.SYMBOL_COLLECTION_CHALLENGE:
				return "COLLECT " + challengeData.symbolToCollect.ToString() + " SYMBOLS TO PROGRESS IN THE LEADERBOARD!";
			default:
				return string.Empty;
			}
		}
    }
}

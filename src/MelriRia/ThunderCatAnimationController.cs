/*
 * Runs the Thunder Cat symbol transformation as one coroutine, started by runAnimation. It first
 * grays out each blackout symbol that is changing, pauses, then swaps each expand symbol to its
 * new identifier with a generated animated graphic and a sound, and finally calls onCompletion.
 * Setup must run first, because the coroutine reads sprite definitions, height configuration and
 * the machine tag from the stored settings. Each entry's Symbol and Reel are filled in by
 * ReelThunderCatSideExperience.HandleResultSymbol.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class ThunderCatAnimationController : MonoBehaviour
	{
		MachineSettings m_MachineSettings;

		[SerializeField] AudioClip m_ExpandSonund;

		public void Setup(MachineSettings machineSettings)
		{
			m_MachineSettings = machineSettings;
		}

		public void runAnimation (List<ThunderCatSideExperienceSymbolData> symbolsToBlackOutList, List<ThunderCatSideExperienceSymbolData> symbolsToExpandList, Action onCompletion)
		{
			StartCoroutine (runAnimationCoroutine (symbolsToBlackOutList, symbolsToExpandList, onCompletion));
		}

		System.Collections.IEnumerator runAnimationCoroutine (List<ThunderCatSideExperienceSymbolData> symbolsToBlackOutList, List<ThunderCatSideExperienceSymbolData> symbolsToExpandList, Action onCompletion)
		{
			foreach (ThunderCatSideExperienceSymbolData symbolData in symbolsToBlackOutList)
			{
				// Only symbols whose identifier is about to change are grayed. Their animation
				// object is hidden and the static graphics node is shown, so the grayed sprite is
				// what stays visible.
				if(symbolData.NewItemIdentifier != symbolData.Symbol.dimensions.itemIdentifier)
				{
					symbolData.Symbol.GrayOutSprite ();

					if (symbolData.Symbol.animatedSymbol != null) {
						symbolData.Symbol.graphicsNode.gameObject.SetActive (true);
						symbolData.Symbol.animatedSymbol.AnimationGameObject.SetActive (false);
					}

					symbolData.Symbol.shouldAnimate = false;
				}

			}

			// Total run time is 0.7 s, plus 0.2 s per expanded symbol, plus 0.7 s at the end; for
			// example, 3 expansions take 2.0 s before onCompletion fires.
			yield return new WaitForSeconds (0.7f);

			foreach (ThunderCatSideExperienceSymbolData symbolData in symbolsToExpandList)
			{
				// The new identifier is cast to the symbol enum to look up its sprite names before
				// the symbol is rebuilt with them.
				List<string> spriteList = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbolData.NewSymbolIdentifier);

				symbolData.Symbol.setSymbol (symbolData.NewSymbolIdentifier, spriteList, m_MachineSettings.HEIGHT_CONFIGURATION);

				GameObject generatedSymbol = new GameObject ("GeneratedSymbolGraphic");
				IAnimatedSymbol animatedSymbol = AnimatedSymbolFactory.addAnimatedSymbolToObject (generatedSymbol, symbolData.Symbol.dimensions, m_MachineSettings);

				if (animatedSymbol != null)
				{
					// The generated graphic is placed 0.1 toward negative z from the sprite. It is
					// registered with the reel and becomes the symbol's animation object; if no
					// animated symbol was created, the empty object is left unattached.
					generatedSymbol.transform.position = symbolData.Symbol.sprite.transform.position - new Vector3(0,0,0.1f);
					symbolData.Reel.addReelObject (generatedSymbol);
					animatedSymbol.setResourceRequestString(m_MachineSettings.MACHINE_TAG); // resource request string will be passed in from slots settings. 
					symbolData.Symbol.setAnimatedSymbol (animatedSymbol);
					symbolData.Symbol.animatedSymbol.AnimationGameObject = generatedSymbol;
				}

				// Animation is turned back on only when the new symbol has a sprite animation
				// defined.
				symbolData.Symbol.shouldAnimate = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.SymbolHasSpriteAnimation((OddsData.SYMBOLS)symbolData.NewSymbolIdentifier);

				// play the explode/appear sound
				SoundManager.sharedManager().playEffectAndBlockForInterval(m_ExpandSonund, "ThunderCatAnimationController", 0.8f);

				yield return new WaitForSeconds (0.2f);
			}

			yield return new WaitForSeconds (0.7f);

			onCompletion.Invoke ();
		}
	}
}

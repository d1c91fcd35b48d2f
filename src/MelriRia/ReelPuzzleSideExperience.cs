/*
 * Attaches a puzzle-piece object to each result symbol whose data carries a PUZZLE_DATA entry, and
 * removes those objects on Reset. Each piece is instantiated from the "PuzzlePiece" prefab,
 * parented to the symbol's sprite, configured from the entry's piece and atlas, and recorded both
 * in a local list and on the entry. Reset destroys every recorded piece that still exists and
 * empties the list, so pieces created during a spin remain until Reset is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class ReelPuzzleSideExperience : ISideExperienceOnReel
	{					
		/// <summary>
		/// Holds every piece created by HandleResultSymbol until Reset destroys them.
		/// </summary>
		private List<GameObject> puzzlePieces = new List<GameObject>();
		private string resourceRequestTag = string.Empty;
		
		public ReelPuzzleSideExperience(string resourceRequestTag)
		{
			this.resourceRequestTag = resourceRequestTag;
		}

		public void OnReelMovementStop (int reelIndex)
		{
		}

		
		public void setCascadeSymbol(Symbol animationSymbol, ResultSymbolData resultSymbolData, List<string> symbolSpriteNames, MachineSettings machineSettings)
		{
			
		}
		
		public void HandleResultSymbol (Symbol symbol, ResultSymbolData symbolData)
		{
			foreach (ISideExperienceSymbolData sideExperienceData in symbolData.sideExperiences) {
				if(sideExperienceData.type == SideExperienceDataType.PUZZLE_DATA)
				{	
					PuzzleSideExperienceSymbolData puzzleSymbolData = (PuzzleSideExperienceSymbolData)sideExperienceData;
					
					// The prefab is requested with PuzzleBag's request tag, not with the tag given
					// to the constructor. It is loaded again for every matching entry.
					GameObject puzzlePiecePrefab = ResourceManager.sharedManager.LoadPrefab("PuzzlePiece", PuzzleBag.PUZZLE_BAG_RESOURCE_REQUEST_TAG);
					GameObject puzzlePieceGO = (GameObject)GameObject.Instantiate(puzzlePiecePrefab);
					PuzzlePiece puzzlePieceScript = puzzlePieceGO.GetComponent<PuzzlePiece>();
					(puzzlePieceScript as MonoBehaviour).gameObject.transform.parent = (symbol.sprite as MonoBehaviour).gameObject.transform;
					(puzzlePieceScript as MonoBehaviour).transform.localPosition = Vector3.zero + new Vector3(0, 0, -0.1f);
					// The piece is already parented to the sprite here, so it moves with the
					// symbol from the start.
					puzzlePieceScript.setPuzzlePiece(puzzleSymbolData.puzzlePiece, puzzleSymbolData.puzzlePieceAtlas);
					puzzlePieces.Add((puzzlePieceScript as MonoBehaviour).gameObject);
					// The entry gets the same GameObject that the list holds, so Reset's Destroy
					// also affects what the entry points to.
					puzzleSymbolData.puzzlePieceObject = (puzzlePieceScript as MonoBehaviour).gameObject;
				}								
			}
		}
		
		public void Reset ()
		{
			foreach(GameObject go in puzzlePieces)
			{
				// Pieces destroyed elsewhere compare equal to null under Unity's equality operator
				// and are skipped.
				if(go != null)
				{
					GameObject.Destroy (go);	
				}
			}
			
			// Cleared after the loop, so the next spin starts with an empty list.
			puzzlePieces.Clear ();	
		}
		
		public bool shouldAnimateReel (ISpinResult previousSpinResult, ISpinResult currentSpinResult, int reelIndex)
		{
			return true;
		}
		public void modifyReelBeforeAnimation (int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
		{
		}
		public void HandleStripList(List<Symbol> stripList)
		{
		}
	}
}

/*
 * Marks a result symbol as carrying a puzzle piece. It holds the piece name, the atlas of that
 * piece, and a slot for the game object shown for it.
 */
using UnityEngine;
using MelriRia;

namespace MelriRia
{
public class PuzzleSideExperienceSymbolData : ISideExperienceSymbolData {

    public string puzzlePiece = string.Empty;
    public string puzzlePieceAtlas = string.Empty;
    public GameObject puzzlePieceObject;

    public PuzzleSideExperienceSymbolData(string puzzlePiece, string puzzlePieceAtlas) {
        this.puzzlePiece = puzzlePiece;
        this.puzzlePieceAtlas = puzzlePieceAtlas;
    }

    public SideExperienceDataType type {
        get { return SideExperienceDataType.PUZZLE_EXPERIENCE; }
    }
}
}

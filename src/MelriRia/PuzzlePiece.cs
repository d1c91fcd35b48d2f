/*
 * Represents a puzzle piece landing on a reel. It picks its sprite from an inspector-filled list
 * of named atlases, and when the piece is won it plays a glow sound with particles and fades its
 * background.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class PuzzlePiece : MonoBehaviour
    {
        public GameObject puzzlePieceObject;
        public tk2dSprite puzzlePieceSprite;
        public SpriteRenderer puzzlePieceBackground;
        public ParticleSystem flashSystem;
        public AudioClip pieceGlowSound;


        public List<PuzzleAtlas> puzzlePieceAtlases = new List<PuzzleAtlas>();

        /// <summary>
        /// Looks up the first atlas named atlasName and shows the sprite itemName plus "_reels". An
        /// unknown atlas only logs an error and leaves the sprite as it was.
        /// </summary>
        public void setPuzzlePiece(string itemName, string atlasName)
        {
            PuzzleAtlas atlas = puzzlePieceAtlases.Find(delegate (PuzzleAtlas atlas2){
                return atlas2.atlasName == atlasName;
            });

            if( atlas == null )
            {
                LogManager.sharedManager.LogError("Could not find atlas: " + atlasName + " in puzzle piece");
            }
            else
            {
                puzzlePieceSprite.SetSprite(atlas.atlas, itemName + "_reels");
            }
        }

        public void Flash()
        {
            SoundManager.sharedManager().playEffect(this.pieceGlowSound, null);
            this.flashSystem.Play();
        }

        public void FadeBackground()
        {
            // Fades the background sprite to fully transparent over 0.5 seconds.
            GoTween fadeOut = this.puzzlePieceBackground.Fade(0.5f, 0);

            Go.addTween(fadeOut);
        }
    }

    [Serializable]
    public class PuzzleAtlas
    {
        public string atlasName;
        public tk2dSpriteCollectionData atlas;
    }
    
}

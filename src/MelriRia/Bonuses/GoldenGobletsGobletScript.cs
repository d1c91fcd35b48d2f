using UnityEngine;

namespace MelriRia.Bonuses
{
    public class GoldenGobletsGobletScript : MonoBehaviour
    {
        /// <summary>
        /// The sprite to glow on the current cup.
        /// </summary>
        public SpriteRenderer glowSprite;

        /// <summary>
        /// The cup sprite which shows when the goblet is lifted up.
        /// </summary>
        public tk2dSprite darkenedGoblet;

        /// <summary>
        /// Reference to the main controller which contains the game logic.
        /// </summary>
        public GoldenGobletBonus bonusHandlerScript;

        /// <summary>
        /// Called when the player presses down on this object.
        /// </summary>
        void OnMouseDown()
        {
            // OnMouseDown only fires if this object has a collider. The controller decides whether
            // the press counts.
            bonusHandlerScript.onGobletPress(this.gameObject);
        }
    }
}

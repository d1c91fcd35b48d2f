/*
 * Base for components that set themselves up from a reel system and two integer positions.
 */
using UnityEngine;

namespace MelriRia
{
    public abstract class AbstractResultPatternAnimation : MonoBehaviour
    {
        public abstract void init(ReelSystem reelSystem, int x, int y);
    }
}

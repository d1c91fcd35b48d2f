// Stand-in of Telbevex Sprite Deformer's SpritePoint: a control point in 0..1 sprite space with an offset and a colour.
using System;
using UnityEngine;

namespace Telbevex.SpriteDeformerTools
{
    [Serializable]
    public class SpritePoint
    {
        public Vector2 spritePosition;
        /// <summary>Displacement from spritePosition, in sprite space.</summary>
        public Vector2 offset2d;
        public Color color = Color.white;

        public SpritePoint(float x, float y)
        {
            spritePosition = new Vector2(x, y);
        }
    }
}

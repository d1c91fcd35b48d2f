/*
 * Defines a segment between two sprite points, and a divider marking a position on one edge.
 */
using System;
using UnityEngine;

namespace Telbevex.SpriteDeformerTools
{
    
    public class EdgeDivider
    {
        public Edge edge;
        public Vector2 position;

        public EdgeDivider()
        {
        }

        public EdgeDivider(Vector2 position, Edge edge)
        {
            this.position = position;
			this.edge = edge;
        }
    }

    [Serializable]
	public class Edge
	{
		public SpritePoint point1;
		public SpritePoint point2;

		public Edge(SpritePoint p1, SpritePoint p2)
		{
			point1 = p1;
			point2 = p2;
		}

		public Vector2 GetClosest(Vector2 point)
		{
			Vector2 dir = point2.spritePosition - point1.spritePosition;
			float l = dir.x * dir.x + dir.y * dir.y;
			// Projects the point onto the segment and clamps t to 0..1; with ends (0,0) and (2,0),
			// point (3,1) gives t = 6/4, clamped to 1, so (2,0).
			float t = Mathf.Clamp01(((point.x - point1.spritePosition.x) * dir.x + (point.y - point1.spritePosition.y) * dir.y) / l);
			Vector2 closestPoint = point1.spritePosition + t * dir;
			return closestPoint;
		}

		public bool ContainsPoint(SpritePoint p)
		{
			// Compares references, bypassing any == overload.
			return (object)p == (object)point1 || (object)p == (object)point2;
		}

	}
}

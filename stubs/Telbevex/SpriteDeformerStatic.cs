// Stand-in of Telbevex Sprite Deformer's SpriteDeformerStatic: keeps the sprite's control points and edges and works
// out the deformed vertex positions and colours; renders nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Telbevex.SpriteDeformerTools
{
    public class SpriteDeformerStatic : MonoBehaviour
    {
        public Sprite sprite;
        public Material referenceMaterial;
        public Bounds bounds;
        public List<SpritePoint> points = new List<SpritePoint>();
        /// <summary>Set after changing point offsets / colours; the mesh data is rebuilt in LateUpdate.</summary>
        public bool dirty_offset;
        public bool dirty_color;

        internal readonly List<Edge> edges = new List<Edge>();
        internal Vector3[] vertices = new Vector3[0];
        internal Color[] colors = new Color[0];
        internal Material material;

        /// <summary>Replaces the points with the sprite's four corners joined by four edges.</summary>
        public void SetRectanglePoints()
        {
            points.Clear();
            edges.Clear();
            points.Add(new SpritePoint(0f, 0f));
            points.Add(new SpritePoint(0f, 1f));
            points.Add(new SpritePoint(1f, 1f));
            points.Add(new SpritePoint(1f, 0f));
            for (int i = 0; i < 4; i++)
                edges.Add(new Edge(points[i], points[(i + 1) % 4]));
        }

        /// <summary>Adds a point; with splitNearestEdge the edge closest to it is split in two through it.</summary>
        public void AddPoint(SpritePoint point, bool splitNearestEdge)
        {
            points.Add(point);
            if (!splitNearestEdge || edges.Count == 0) return;
            Edge nearest = null;
            float best = float.MaxValue;
            foreach (Edge e in edges)
            {
                float d = (e.GetClosest(point.spritePosition) - point.spritePosition).sqrMagnitude;
                if (d < best) { best = d; nearest = e; }
            }
            edges.Remove(nearest);
            edges.Add(new Edge(nearest.point1, point));
            edges.Add(new Edge(point, nearest.point2));
        }

        /// <summary>Maps 0..1 sprite space onto the sprite's local rectangle (a unit square centred on 0 without a sprite).</summary>
        public Vector3 SpritePositionToLocal(Vector2 spritePosition)
        {
            if (sprite == null)
                return new Vector3(spritePosition.x - 0.5f, spritePosition.y - 0.5f, 0f);
            Bounds b = sprite.bounds;
            return new Vector3(b.min.x + spritePosition.x * b.size.x, b.min.y + spritePosition.y * b.size.y, 0f);
        }

        /// <summary>Rebuilds vertex positions and colours from the points now.</summary>
        public void UpdateMeshImmediate()
        {
            if (referenceMaterial != null)
                material = BaseOfMaterials.GetMaterial(referenceMaterial);
            vertices = new Vector3[points.Count];
            colors = new Color[points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                vertices[i] = SpritePositionToLocal(points[i].spritePosition + points[i].offset2d);
                colors[i] = points[i].color;
            }
            dirty_offset = false;
            dirty_color = false;
        }

        void LateUpdate()
        {
            if (dirty_offset || dirty_color)
                UpdateMeshImmediate();
        }
    }
}

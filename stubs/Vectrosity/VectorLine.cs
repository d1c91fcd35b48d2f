// Stand-in of Vectrosity's VectorLine: holds the line's points, look and its GameObject; draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous, Discrete }

    public enum Joins { Fill }

    public class VectorLine
    {
        internal readonly Vector3[] points3;
        internal readonly Color color;
        internal readonly Material material;
        internal readonly float lineWidth;
        internal readonly LineType lineType;
        internal readonly Joins joins;
        internal bool drawn;

        /// <summary>The GameObject that carries the line's mesh.</summary>
        public GameObject vectorObject;
        public bool continuousTexture;

        public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType, Joins joins)
        {
            points3 = points;
            this.color = color;
            this.material = material;
            lineWidth = width;
            this.lineType = lineType;
            this.joins = joins;
            vectorObject = new GameObject(name);
        }

        /// <summary>Marks the line as drawn in world space.</summary>
        public void Draw3D()
        {
            drawn = true;
        }

        /// <summary>Destroys the GameObjects of the lines in the list; null entries are skipped.</summary>
        public static void Destroy(List<VectorLine> lines)
        {
            if (lines == null) return;
            foreach (VectorLine line in lines)
            {
                if (line != null && line.vectorObject != null)
                    Object.Destroy(line.vectorObject);
            }
        }
    }
}

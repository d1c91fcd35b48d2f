// Stand-in of TextMesh Pro's font asset, vertex gradient and text container: plain data.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public struct VertexGradient
    {
        public Color topLeft;
        public Color topRight;
        public Color bottomLeft;
        public Color bottomRight;

        public VertexGradient(Color color)
        {
            topLeft = topRight = bottomLeft = bottomRight = color;
        }
    }

    /// <summary>The box that auto-sized text is fitted into.</summary>
    public class TextContainer : MonoBehaviour
    {
        public float width = 20f;
        public float height = 5f;
    }
}

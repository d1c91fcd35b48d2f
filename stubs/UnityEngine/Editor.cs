// Stand-in of Unity's editor-only features (Gizmos drawing, PropertyAttribute for inspector drawers): nothing is shown.
namespace UnityEngine
{
    public abstract class PropertyAttribute : System.Attribute { }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}

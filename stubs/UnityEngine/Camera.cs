// Stand-in of Unity's Camera: maps screen, viewport and world points as an unrotated orthographic camera would; renders nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public RenderTexture targetTexture { get; set; }

        // The first enabled camera tagged MainCamera, as in Unity.
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        float PixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        float PixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        float HalfHeight => orthographicSize;
        float HalfWidth => orthographicSize * PixelWidth / PixelHeight;

        // z of the screen/viewport point is the distance in front of the camera.
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x * 2f - 1f) * HalfWidth, c.y + (p.y * 2f - 1f) * HalfHeight, c.z + p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            ViewportToWorldPoint(new Vector3(p.x / PixelWidth, p.y / PixelHeight, p.z));

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / HalfWidth + 1f) * 0.5f * PixelWidth,
                               ((w.y - c.y) / HalfHeight + 1f) * 0.5f * PixelHeight, w.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward);
    }
}

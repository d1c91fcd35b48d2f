// Stand-in of Unity's Screen: a fixed 1280x720 display.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }
}

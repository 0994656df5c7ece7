// Engine stand-in: Screen, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }

        public static float dpi
        {
            get { return 320.0f; }
        }
    }
}

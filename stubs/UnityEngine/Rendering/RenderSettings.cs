// Engine stand-in: RenderSettings, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1.0f);
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    }
}

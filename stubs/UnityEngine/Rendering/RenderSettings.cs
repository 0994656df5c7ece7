namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1.0f);
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    }
}

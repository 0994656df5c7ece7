namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
    }
}

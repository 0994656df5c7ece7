/*
 * Engine stand-in: the canvas update the engine runs after LateUpdate, before drawing: the
 * layouts place their children, then the graphics changed since the last update are rebuilt.
 * EngineLoop calls it.
 */
namespace UnityEngine.UI
{
    internal static class CanvasUpdateRegistry
    {
        internal static void PerformUpdate()
        {
            LayoutGroup.LayoutAll();
            Graphic.RebuildDirty();
        }

        internal static void Reset()
        {
            LayoutGroup.Reset();
            Graphic.Reset();
        }
    }
}

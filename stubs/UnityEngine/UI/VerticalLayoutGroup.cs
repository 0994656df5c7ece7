/*
 * Engine stand-in: a vertical layout as a plain state holder: it keeps its padding; with no layout
 * engine, laying out moves nothing.
 */
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : LayoutGroup
    {
        public override void SetLayoutVertical()
        {
        }
    }
}

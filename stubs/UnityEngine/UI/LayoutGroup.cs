// Engine stand-in: LayoutGroup, a plain state holder or declaration the game's scripts use.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();

        public abstract void SetLayoutVertical();
    }
}

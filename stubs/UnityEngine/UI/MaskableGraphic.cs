// Engine stand-in: MaskableGraphic, a plain state holder or declaration the game's scripts use.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}

// Engine stand-in: Canvas, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }
}

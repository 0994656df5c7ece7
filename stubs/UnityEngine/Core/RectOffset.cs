// Engine stand-in: RectOffset, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public class RectOffset
    {
        public int top { get; set; }
    }
}

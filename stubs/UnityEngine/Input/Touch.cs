// Engine stand-in: Touch, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }
}

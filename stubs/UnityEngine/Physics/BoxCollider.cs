// Engine stand-in: BoxCollider, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }
}

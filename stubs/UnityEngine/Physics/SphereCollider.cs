// Engine stand-in: SphereCollider, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }
}

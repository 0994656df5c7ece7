// Engine stand-in: UIVertex, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv1;
    }
}

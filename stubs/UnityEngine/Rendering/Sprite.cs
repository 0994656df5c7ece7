/*
 * Engine stand-in: missing art, a blank sprite.
 */
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite();
        }
    }
}

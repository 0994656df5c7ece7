// Engine stand-in: Texture2D, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}

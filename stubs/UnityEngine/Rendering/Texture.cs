/*
 * Engine stand-in: missing art, a blank texture with a size.
 */
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
}

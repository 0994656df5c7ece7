// Engine stand-in: Font, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public class Font : Object
    {
    }
}

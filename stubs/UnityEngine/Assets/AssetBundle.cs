// Engine stand-in: AssetBundle, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
    }
}

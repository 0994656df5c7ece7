// Engine stand-in: KeyCode, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }
}

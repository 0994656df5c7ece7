// Engine stand-in: UnityAction, a plain state holder or declaration the game's scripts use.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);
}

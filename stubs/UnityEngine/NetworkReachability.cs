// Engine stand-in: NetworkReachability, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork = 2
    }
}

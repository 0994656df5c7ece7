// Engine stand-in: LogType, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning = 2,
        Log,
        Exception
    }
}

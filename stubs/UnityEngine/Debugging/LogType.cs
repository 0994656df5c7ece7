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

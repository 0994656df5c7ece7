namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Ended = 3,
        Canceled
    }
}

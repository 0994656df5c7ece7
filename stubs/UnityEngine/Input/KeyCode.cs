namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }
}

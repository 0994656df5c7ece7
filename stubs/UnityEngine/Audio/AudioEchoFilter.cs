namespace UnityEngine
{
    public sealed class AudioEchoFilter : Behaviour
    {
    }
}

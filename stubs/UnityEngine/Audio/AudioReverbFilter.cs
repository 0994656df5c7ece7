namespace UnityEngine
{
    public sealed class AudioReverbFilter : Behaviour
    {
    }
}

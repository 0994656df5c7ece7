namespace UnityEngine
{
    public sealed class Projector : Behaviour
    {
    }
}

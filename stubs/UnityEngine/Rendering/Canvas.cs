namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }
}

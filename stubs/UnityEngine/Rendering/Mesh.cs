namespace UnityEngine
{
    public sealed class Mesh : Object
    {
    }
}

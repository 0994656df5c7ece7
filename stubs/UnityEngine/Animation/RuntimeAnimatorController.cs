namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}

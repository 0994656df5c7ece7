namespace UnityEngine
{
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
    }
}

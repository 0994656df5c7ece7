namespace UnityEngine
{
    public struct AnimatorClipInfo
    {
    }
}

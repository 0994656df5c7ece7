/*
 * Engine stand-in: what an Animator says about its current state, as state machine behaviours
 * receive it; it carries nothing.
 */
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
    }
}

/*
 * Engine stand-in: a script on a state of an animator's state machine. The Animator calls
 * OnStateEnter when it enters the state and OnStateExit when it leaves it.
 */
namespace UnityEngine
{
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}

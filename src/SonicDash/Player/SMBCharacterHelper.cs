/*
 * On entering and on leaving an animator state, tells the current team character's animation
 * events to force a switch to the ball or to the skeleton. Enter and exit each read their own
 * serialized setting, so a state can switch one way on the way in and the other way on the way
 * out.
 */
using UnityEngine;

namespace SonicDash.Player
{
    // Helper Class For Common MonoBehaviour Calls From Animator
    public class SMBCharacterHelper : StateMachineBehaviour
    {
        /// <summary>
        /// None, like any unlisted value, falls to the default case and does nothing.
        /// </summary>
        private enum Operation
        {
            None,
            SwitchToBall,
            SwitchToSkeleton
        }

        [SerializeField]
        private Operation m_onEnterOperation;

        [SerializeField]
        private Operation m_onExitOperation;

        /// <summary>
        /// Looks up the character through Team.Instance at call time, so it acts on whichever
        /// character is current, not necessarily the one owning this animator.
        /// </summary>
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            switch (m_onEnterOperation)
            {
                case Operation.SwitchToBall:
                    Team.Instance.CurrentCharacter.MainTrackMovementController.AnimationEvents.ForceSwitchToBall();
                    break;

                case Operation.SwitchToSkeleton:
                    Team.Instance.CurrentCharacter.MainTrackMovementController.AnimationEvents.ForceSwitchToSkeleton();
                    break;

                default:
                    break;
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            switch (m_onExitOperation)
            {
                case Operation.SwitchToBall:
                    Team.Instance.CurrentCharacter.MainTrackMovementController.AnimationEvents.ForceSwitchToBall();
                    break;

                case Operation.SwitchToSkeleton:
                    Team.Instance.CurrentCharacter.MainTrackMovementController.AnimationEvents.ForceSwitchToSkeleton();
                    break;

                default:
                    break;
            }
        }
    }
}

/*
 * Moves a team character in and out of play during a character swap, using a state machine built
 * on this component with Enter_ and Update_ methods named after the State values. Public calls
 * such as StartSwap, StartLeaving, StartArriving, Activate and Deactivate only request a state,
 * and FixedUpdate advances it while the character is not hibernating. The current character goes
 * through Prepare to Running, while the others slide in from behind to a side offset and then
 * follow it. A leaving character slides back and hibernates. Every position is measured from the
 * current character's middle-lane transform plus the offset from calculateFollowOffset.
 */
using System;
using UnityEngine;
using SonicDash.Track;
using SonicDash.Utils;

namespace SonicDash.Player.Components
{
    [Serializable]
    public class CharacterSwapController : MonoBehaviour 
    {
        /// <summary>
        /// Only the states below with Enter_ or Update_ methods have any behaviour here; the rest
        /// are plain markers.
        /// </summary>
        private enum State
        {
            Idle,

            Prepare,

            Running,

            Following,

            Leaving,

            Arriving,

            OffScreen,

            SmoothIntoInactive,
        }

        private StateMachine<State> m_stateMachine;
        private float m_timer;

        private CurveRunner m_leavingPattern;
        private CurveRunner m_arrivingPattern;

        /// <summary>
        /// Chosen once in Awake and shared by every state, so later edits to an override component
        /// are seen through this reference, not by a new lookup.
        /// </summary>
        private CharacterSwapControllerParameters m_parameters;

        private CharacterBase m_character;


        void Awake()
        {
            var characterBase = GetComponent<CharacterBase>();

            CharacterSwapControllerParametersOverride parameterOverride = characterBase.GetComponentInChildren<CharacterSwapControllerParametersOverride>();
            // GetComponentInChildren also searches this object, so an override placed on the
            // character itself wins over the shared defaults.
            m_parameters = null == parameterOverride ? MonoSingleton<CharacterDefaultParameters>.Instance.m_characterSwapControllerParameters : parameterOverride.m_characterSwapParameters;

            m_character = characterBase;

            m_stateMachine = new StateMachine<State>(this);
            // Both runners are built from the chosen curves, so m_parameters must be set before
            // these lines run.
            m_leavingPattern = new CurveRunner(m_parameters.m_leavingCurve, 0.0f, 1f);
            m_arrivingPattern = new CurveRunner(m_parameters.m_arrivingCurve, 0.0f, 1f);

            HLEventDispatch.RegisterInterest("StartRunning", this);
        }


        void OnDestroy()
        {
            HLEventDispatch.UnregisterAllInterests(this);
        }


        void FixedUpdate()
        {
            // Once OffScreen sets Hibernate, this controller stops updating until something else
            // clears the flag.
            if(m_character.Hibernate == false)
            {
                if (m_stateMachine != null)
                {
                    // Pending state changes are handled before the current state's update runs.
                    m_stateMachine.UpdateStateChanges(false);
                    m_stateMachine.Update();
                }
            }
        }


        /// <summary>
        /// Named to match the StartRunning interest registered in Awake; it returns the controller
        /// to Idle.
        /// </summary>
        void Event_StartRunning()
        {
            m_stateMachine.SetState(State.Idle, false);
        }

        
        public void StartArriving()
        {
            m_stateMachine.SetState(State.Arriving, false);
        }


        public void StartLeaving()
        {
            m_stateMachine.SetState(State.Leaving, false);
        }


        public void StartSwap()
        {
            m_stateMachine.SetState(State.Prepare, false);
        }

        
        public void Activate()
        {
            m_stateMachine.SetState(State.Running, false);
        }


        public void Deactivate()
        {
            m_stateMachine.SetState(State.Idle, false);
        }


        public bool hasFinishedSwapping()
        {
            // The current character has finished once it reaches Running; any other character has
            // finished once it reaches Following.
            return m_character == MonoSingleton<Team>.Instance.CurrentCharacter ? m_stateMachine.getState() == State.Running : m_stateMachine.getState() == State.Following;
        }


        /// <summary>
        /// Speed increase is held off during the swap and turned back on by Enter_Running. The
        /// current character snaps to the middle lane and goes straight to Running, while any other
        /// character starts Arriving.
        /// </summary>
        void Enter_Prepare()
        {
            var character = m_character as Character;

            if (character != null)
            {
                character.TrackRunner.IncreaseSpeed = false;
            }

            if (m_character == MonoSingleton<Team>.Instance.CurrentCharacter)
            { 
                MonoSingleton<Team>.Instance.CurrentCharacter.TrackRunner.ForceMoveToLane(TrackPiece.Lane.Middle);
                m_stateMachine.SetState(State.Running, false);
            }
            else
            {
                m_stateMachine.SetState(State.Arriving, false);
            }
        }


        void Enter_Leaving()
        {
            m_leavingPattern.Reset(0f);
        }


        void Update_Leaving()
        {
            m_leavingPattern.Update();

            Character currentCharacter = MonoSingleton<Team>.Instance.CurrentCharacter;
            LightweightTransform currentLaneTransform = currentCharacter.TrackRunner.getLaneTransform(TrackPiece.Lane.Middle);

            Vector3 characterDestination = currentLaneTransform.Location + calculateFollowOffset();
            Vector3 swapPosition = characterDestination - currentLaneTransform.Forwards * m_parameters.m_fallBackDistance;

            // The curve value blends from the follow spot back toward the fall-back point. With
            // the default 20 units, a value of 0.5 puts the character 10 units behind its follow
            // spot along the lane's forward direction.
            m_character.transform.position = Vector3.Lerp(characterDestination, swapPosition, m_leavingPattern.Evaluate());

            if (m_leavingPattern.Finished)
            {
                m_stateMachine.SetState(State.OffScreen, false);
            }
        }


        void Enter_OffScreen()
        {
            m_character.Hibernate = true;
        }


        /// <summary>
        /// The character's own track movement and animation are turned off, so only this controller
        /// drives it while it slides in.
        /// </summary>
        void Enter_Arriving()
        {
            if(m_character.MainTrackMovementController != null)
            {
                m_character.MainTrackMovementController.Enabled = false;
            }

            if (m_character.AnimationController != null)
            {
                m_character.AnimationController.Enabled = false;
            }

            m_arrivingPattern.Reset(0f);
        }


        void Update_Arriving()
        {
            var character = MonoSingleton<Team>.Instance.CurrentCharacter;
            LightweightTransform currentLaneTransform = character.TrackRunner.getLaneTransform(TrackPiece.Lane.Middle);

            m_arrivingPattern.Update();
            
            Vector3 characterDestination = currentLaneTransform.Location + calculateFollowOffset();
            Vector3 swapPosition = characterDestination - currentLaneTransform.Forwards * m_parameters.m_fallBackDistance;

            if (m_character.CharacterRigidBody != null)
            {
                // With a rigidbody, MovePosition and MoveRotation are used instead of writing the
                // transform directly. This is the reverse of Leaving, going from the fall-back
                // point to the follow spot.
                m_character.CharacterRigidBody.MovePosition(Vector3.Lerp(swapPosition, characterDestination, m_arrivingPattern.Evaluate()));
                m_character.CharacterRigidBody.MoveRotation(character.transform.rotation);
            }
            else
            {
                m_character.transform.position = Vector3.Lerp(swapPosition, characterDestination, m_arrivingPattern.Evaluate());
                m_character.transform.rotation = character.transform.rotation;
            }

            if(m_arrivingPattern.Finished)
            {                
                m_stateMachine.SetState(State.Following, false);
            }
        }


        void Enter_Following()
        {
            if (m_character.MainTrackMovementController != null)
            {
                m_character.MainTrackMovementController.Enabled = false;
            }

            if (m_character.AnimationController != null)
            {
                m_character.AnimationController.Enabled = false;
            }

            // After both controllers are turned off, track movement comes back only for a
            // character whose start lane is Middle. The animation controller stays off.
            var swapStartLane = MonoSingleton<Team>.Instance.getStartLane(m_character.GetCharacterType());
            if (m_character.MainTrackMovementController != null)
            {
                m_character.MainTrackMovementController.Enabled = TrackPiece.Lane.Middle == swapStartLane;
            }
        }

        
        void Update_Following()
        {
            var character = MonoSingleton<Team>.Instance.CurrentCharacter;
            LightweightTransform currentLaneTransform = character.TrackRunner.getLaneTransform(TrackPiece.Lane.Middle);
            Vector3 followOffset = calculateFollowOffset();
            Vector3 followPosition = currentLaneTransform.Location + followOffset;

            if (m_character.CharacterRigidBody != null)
            {
                m_character.CharacterRigidBody.MovePosition(followPosition);
                m_character.CharacterRigidBody.MoveRotation(currentLaneTransform.Orientation);
            }
            else
            {
                m_character.transform.position = followPosition;
                m_character.transform.rotation = currentLaneTransform.Orientation;
            }
            
            if (m_character.AnimationController != null)
            {
                // The follower's animation speed follows the current character's speed multiplier.
                m_character.AnimationController.SetSpeedProgress(character.MainTrackMovementController.SpeedMultiplier);
            }
            else
            {
                m_character.GetComponent<Animator>().SetFloat(Animator.StringToHash(string.Empty), character.MainTrackMovementController.SpeedMultiplier);
            }
        }


        void Enter_SmoothIntoInactive()
        {
            m_timer = 0;
        }


        void Update_SmoothIntoInactive()
        {
            m_timer += Time.deltaTime;
            // In FixedUpdate, Time.deltaTime gives the fixed step. With the default 2 s, alpha
            // reaches 0.5 after 1 s. A swap time of 0 gives an infinite ratio once the timer is
            // positive, which clamps to 1, so the state ends on its first tick.
            float lerpAlpha = Mathf.Clamp01(m_timer / m_parameters.m_characterSwapTime);

            var character = MonoSingleton<Team>.Instance.CurrentCharacter;

            LightweightTransform characterSwapTransform = character.TrackRunner.getLaneTransform(TrackPiece.Lane.Middle);
            Vector3 characterSwapOffset = characterSwapTransform.Location + calculateFollowOffset();
            Vector3 characterLerpDestination = characterSwapTransform.Location;

            // Blends from the bare middle-lane location out to the follow spot.
            m_character.transform.position = Vector3.Lerp(characterLerpDestination, characterSwapOffset, lerpAlpha);
            m_character.transform.rotation = character.transform.rotation;

            if (lerpAlpha >= 1)
            {
                m_stateMachine.SetState(State.Following, false);
            }
        }


        void Enter_Running()
        {
            var character = m_character as Character;

            if(character != null)
            {
                character.TrackRunner.IncreaseSpeed = true;
            }
        }


        /// <summary>
        /// The configured offset is mirrored on x for a Left start lane, so (2, 0, -3) becomes (-2,
        /// 0, -3). TransformDirection then rotates it into the current character's facing, ignoring
        /// that character's position.
        /// </summary>
        Vector3 calculateFollowOffset()
        {
            var swapStartLane = MonoSingleton<Team>.Instance.getStartLane(m_character.GetCharacterType());
            Vector3 offset = m_parameters.m_swapOffsetFromCenterLane;

            if(TrackPiece.Lane.Left == swapStartLane)
            {
                offset.x = -offset.x;
            }

            offset = MonoSingleton<Team>.Instance.CurrentCharacter.transform.TransformDirection(offset);

            return offset;
        }


        void Enter_Idle()
        {
        }


        void Update_Idle()
        {
        }
    }


    [Serializable]
    public class CharacterSwapControllerParameters
    {
        [SerializeField]
        public AnimationCurve m_leavingCurve;

        [SerializeField]
        public AnimationCurve m_arrivingCurve;

        [SerializeField]
        public Vector3 m_swapOffsetFromCenterLane;

        /// <summary>
        /// Distance behind the follow spot, along the lane's forward direction, where arriving
        /// characters start and leaving characters end.
        /// </summary>
        [SerializeField]
        public float m_fallBackDistance = 20.0f;

        /// <summary>
        /// Duration in seconds, used only by SmoothIntoInactive.
        /// </summary>
        [SerializeField]
        public float m_characterSwapTime = 2.0f;
    }
}

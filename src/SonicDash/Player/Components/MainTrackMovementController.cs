/*
 * Moves a character along the main track. The TrackRunner follows the lane splines forward and
 * carries out lane changes; this controller reads the swipes (lane change, jump, roll, slam), keeps
 * the character's height above the road (jumps, falls into gaps), its speed multiplier (intro,
 * roll, dash, revive) and its state: running, jumping, rolling, slamming, spring jumping (over to
 * the rails and back down at their end), falling, jumping to an
 * enerbeam, on an enerbeam, dead and resurrecting. The Character drives it from FixedUpdate.
 */
using System;
using SonicDash.FTUE;
using SonicDash.Cameras;
using SonicDash.Gameplay;
using SonicDash.Track;
using SonicDash.Utils;
using UnityEngine;

namespace SonicDash.Player.Components
{
    /// <summary>
    /// Initialise must run before any other call: it sets m_parameters, m_character and
    /// m_trackRunner, which every other member uses without a null check.
    /// </summary>
    [Serializable]
    public class MainTrackMovementController
    {
        /// <summary>
        /// Only SetState changes the state after the field initialiser, and it restarts
        /// m_stateTime, which every timed exit in UpdateState measures from.
        /// </summary>
        private enum State
        {
            Running,
            Jumping,
            Rolling,
            Slamming,
            SpringJumping,
            Falling,
            JumpingToEnerbeam,
            OnEnerbeam,
            Dead,
            Resurrecting,
        }

        [SerializeField] private CharacterAnimationEvents m_animationEvents;

        private Character m_character;
        private MainTrackMovementControllerParameters m_parameters;
        private TrackRunner m_trackRunner;

        private State m_state = State.Running;
        /// <summary>
        /// Seconds since the last SetState; FixedUpdate adds deltaTime before UpdateState, so a
        /// state's first update already sees one step of time.
        /// </summary>
        private float m_stateTime;
        /// <summary>
        /// Offset above the runner's point along the track's up axis (see PlaceCharacter); it can
        /// go below zero while falling into a gap.
        /// </summary>
        private float m_height;
        /// <summary>
        /// Used only by the Falling integration; negative means downward, in units per second.
        /// </summary>
        private float m_verticalSpeed;
        private bool m_inIntro;
        /// <summary>
        /// Seconds since a resurrection finished, read against m_postEventAcceleration. Starting at
        /// float.MaxValue reads the curve far past its keys, and adding a small deltaTime to
        /// float.MaxValue rounds back to float.MaxValue instead of overflowing.
        /// </summary>
        private float m_postEventTime = float.MaxValue;
        /// <summary>
        /// Set just before SetState(State.Dead), which is the one state that does not clear it, so
        /// it survives into Dead and reaches OnDeathFinished.
        /// </summary>
        private bool m_deathByFall;
        /// <summary>
        /// Makes the Dead case call OnDeathFinished once per death; SetState clears it.
        /// </summary>
        private bool m_deathFinished;
        /// <summary>
        /// m_springFrom to m_springTrack are filled by SpringJump and read while SpringJumping;
        /// m_springTime is the flight time in seconds.
        /// </summary>
        private Vector3 m_springFrom;
        private Vector3 m_springTo;
        private Track.Track m_springTrack;
        private float m_springTime;

        public bool Enabled { get; set; }
        public TrackRunner TrackRunner { get { return m_trackRunner; } }
        public CharacterAnimationEvents AnimationEvents { get { return m_animationEvents; } }
        /// <summary>
        /// Recomputed every enabled step except OnEnerbeam and SpringJumping, where the last value
        /// stands.
        /// </summary>
        public float SpeedMultiplier { get; private set; }

        public bool IsDeadState { get { return m_state == State.Dead; } }
        public bool IsFallingState { get { return m_state == State.Falling; } }
        public bool IsRolling { get { return m_state == State.Rolling; } }
        /// <summary>
        /// A slam counts as a jump here.
        /// </summary>
        public bool IsJumping { get { return m_state == State.Jumping || m_state == State.Slamming; } }
        public bool IsSpringJumping { get { return m_state == State.SpringJumping; } }
        /// <summary>
        /// m_springTrack is set only by SpringJump, and the state check comes first, so it is never
        /// dereferenced before a spring has been hit.
        /// </summary>
        public bool IsSpringJumpingToRails { get { return IsSpringJumping && m_springTrack.TrackType == Track.Track.Type.Rails; } }
        /// <summary>
        /// Reads the runner, not m_state, so this is true during any lane change on rails, whatever
        /// the state.
        /// </summary>
        public bool IsRailHopping { get { return m_trackRunner.ChangingLanes && m_trackRunner.TrackType == Track.Track.Type.Rails; } }
        public bool IsOnEnerbeam { get { return m_state == State.OnEnerbeam; } }

        public bool IsJumpingToEnerbeam()
        {
            return m_state == State.JumpingToEnerbeam;
        }

        public bool IsSlamming()
        {
            return m_state == State.Slamming;
        }

        public bool IsResurrecting()
        {
            return m_state == State.Resurrecting;
        }

        public void Initialise(Character character)
        {
            MainTrackMovementControllerParametersOverride parameterOverride = character.GetComponentInChildren<MainTrackMovementControllerParametersOverride>();
            // A MainTrackMovementControllerParametersOverride below the character wins over the
            // shared defaults for the whole run.
            m_parameters = null == parameterOverride ? MonoSingleton<CharacterDefaultParameters>.Instance.m_mainTrackMovementControllerParameters : parameterOverride.m_mainTrackMovementParameters;
            m_character = character;
            SpeedMultiplier = 1.0f;
            Enabled = true;

            // The lane change duration always comes from the shared defaults, even with an
            // override.
            float laneChangeDuration = MonoSingleton<CharacterDefaultParameters>.Instance.m_characterParameters.m_laneChangeDuration;
            m_trackRunner = new TrackRunner(TracksManager.Instance.GetTrack(Track.Track.Type.Main), TrackPiece.Lane.Middle, character.transform.position,
                TrackResourcesManager.Instance.GetSpeedDescriptor(), m_parameters.m_laneChangeRatio, m_parameters.m_laneChangeRatioRails, laneChangeDuration);
        }

        // Puts the character on the track at the position, in the lane, ready to run.
        public void StartRunning(Track.Track track, TrackPiece.Lane lane, Vector3 position)
        {
            // m_postEventTime goes back to float.MaxValue below, so a fresh run starts with no
            // post-revive speed ramp.
            m_trackRunner.RecalculatePosition(track, position, lane);
            m_trackRunner.SpeedMultiplier = 1.0f;
            m_height = 0.0f;
            m_verticalSpeed = 0.0f;
            m_inIntro = false;
            m_postEventTime = float.MaxValue;
            Enabled = true;
            SetState(State.Running);
            PlaceCharacter();
        }

        // Carries on from where the character it takes over from at a team swap runs.
        public void TakeOver(MainTrackMovementController other)
        {
            TrackRunner runner = other.m_trackRunner;
            // Copies the other runner's track, position, lane and speed, then puts this character
            // on the road at height zero, even if the other was in the air.
            m_trackRunner.RecalculatePosition(runner.GetCurrentTrack(), runner.Position, runner.GetCurrentLane());
            m_trackRunner.SpeedMultiplier = runner.SpeedMultiplier;
            m_height = 0.0f;
            m_verticalSpeed = 0.0f;
            // Unlike StartRunning, m_postEventTime keeps this controller's own value.
            m_inIntro = false;
            Enabled = true;
            SetState(State.Running);
            PlaceCharacter();
        }

        // The run's intro cutscene: the character runs slower until EndIntro.
        public void TriggerIntro(bool shortVersion)
        {
            m_inIntro = true;
            m_character.AnimationController.TriggerIntro(shortVersion);
        }

        public void EndIntro()
        {
            m_inIntro = false;
        }

        // The enerbeam power-up was collected: run on for the launch time, then jump up to the beam.
        public void StartJumpToEnerbeam()
        {
            // Springs, jumps and falls ignore the power-up; from Running or Rolling the character
            // keeps running until the launch time in UpdateState.
            if (m_state == State.Running || m_state == State.Rolling)
            {
                SetState(State.JumpingToEnerbeam);
            }
        }

        // A spring bounces the character in an arc over to the track it leads to (the rails).
        public void SpringJump(Objects.Spring spring)
        {
            // A slam, fall, death or second spring ignores the spring.
            if (m_state != State.Running && m_state != State.Rolling && m_state != State.Jumping)
            {
                return;
            }

            if (m_state == State.Rolling)
            {
                EndRoll();
            }

            // Starts from the transform, so a spring hit in mid-jump begins its arc at that
            // height.
            m_springFrom = m_character.transform.position;
            m_springTo = spring.GetEndOfSpringBounce().Location;
            m_springTrack = TracksManager.Instance.GetTrack(spring.TargetTrack);
            // Flight time is distance over speed, with the speed floored at 1 so it never divides
            // by zero: 30 units at speed 15 take 2 s, and at speed 0.5 they take 30 s.
            m_springTime = (m_springTo - m_springFrom).magnitude / Mathf.Max(m_trackRunner.CurrentModifiedSpeed, 1.0f);
            m_character.AnimationController.SetSpringToGround(false);
            MonoSingleton<Scoring>.Instance.AddScore(Scoring.ScoreCriteria.SpringHit, 1.0f);
            CameraStateMachine.Instance.SetState(CameraStates.SpringJumping);
            SetState(State.SpringJumping);
        }

        // The beam ended: drop from where the character hangs back onto the main track.
        public void LeaveEnerbeam(Track.Track mainTrack)
        {
            Vector3 position = m_character.transform.position;
            m_trackRunner.RecalculatePosition(mainTrack, position, TrackPiece.Lane.Middle);
            // Height is how far the character hangs above the new road point, never below zero: at
            // y 12 over a road at y 2 it falls from 10.
            m_height = Mathf.Max(position.y - m_trackRunner.Position.y, 0.0f);
            m_verticalSpeed = 0.0f;
            SetState(State.Falling);
        }

        public void Die(bool hard)
        {
            // A second hit while dead or reviving changes nothing, so the death animation is not
            // restarted.
            if (m_state == State.Dead || m_state == State.Resurrecting)
            {
                return;
            }

            if (hard)
            {
                m_character.AnimationController.TriggerReboundDeath();
            }
            else
            {
                m_character.AnimationController.TriggerTripDeath();
            }

            SetState(State.Dead);
        }

        public void Resurrect()
        {
            // Has no state guard; the Resurrecting case returns to Running after the revive
            // animation and restarts m_postEventTime.
            m_character.AnimationController.Revive();
            m_height = 0.0f;
            m_verticalSpeed = 0.0f;
            SetState(State.Resurrecting);
        }

        public void FixedUpdate(float deltaTime)
        {
            // A disabled controller or a non-positive step changes nothing, not even the timers.
            if (!Enabled || deltaTime <= 0.0f)
            {
                return;
            }

            m_stateTime += deltaTime;
            m_postEventTime += deltaTime;

            // With input off, dead, reviving or on the beam, swipes are not read, so they cannot
            // start jumps, rolls or lane changes.
            if (m_character.EnableInput && m_state != State.Dead && m_state != State.Resurrecting && m_state != State.OnEnerbeam)
            {
                ReadInput();
            }

            // Transitions happen before movement, so a state entered here already shapes this
            // step's placement.
            UpdateState(deltaTime);

            if (m_state == State.OnEnerbeam)
            {
                // On the beam the runner is not advanced and the character is not placed here.
                return;
            }

            if (m_state == State.SpringJumping)
            {
                float progress = Mathf.Clamp01(m_stateTime / m_springTime);
                // The lift 4·h·p·(1−p) is zero at both ends and h at the middle: with h = 3 and p
                // = 0.25 it is 4·3·0.25·0.75 = 2.25. The runner is not advanced during the arc.
                m_character.transform.position = Vector3.Lerp(m_springFrom, m_springTo, progress) + Vector3.up * (4.0f * m_parameters.m_springJumpArcHeight * progress * (1.0f - progress));
                return;
            }

            SpeedMultiplier = CalculateSpeedMultiplier();
            m_trackRunner.SpeedMultiplier = SpeedMultiplier;
            // The runner advances from the character's present position, and PlaceCharacter then
            // writes the runner's new position back.
            m_trackRunner.Update(m_character.transform.position);
            PlaceCharacter();
        }

        private void ReadInput()
        {
            SimpleGestureMonitor gestures = SimpleGestureMonitor.Instance;
            FTUEManager ftue = FTUEManager.Instance;

            // At most one swipe is acted on per step, checked in this order: left, right, up,
            // down. Lane swipes go to the runner in any state that reads input.
            if (gestures.SwipeLeftDetected() && !ftue.LeftDisabled)
            {
                m_trackRunner.SwitchLanes(TrackRunner.Direction.Left, false);
            }
            else if (gestures.SwipeRightDetected() && !ftue.RightDisabled)
            {
                m_trackRunner.SwitchLanes(TrackRunner.Direction.Right, false);
            }
            else if (gestures.SwipeUpDetected() && !ftue.JumpDisabled)
            {
                // No double jump: an up swipe in the air is ignored.
                if (m_state == State.Running || m_state == State.Rolling)
                {
                    StartJump();
                }
            }
            else if (gestures.SwipeDownDetected() && !ftue.RollDisabled)
            {
                // Down in mid-jump turns into a slam. Down while already rolling calls StartRoll
                // again, which restarts m_stateTime and so lengthens the roll.
                if (m_state == State.Jumping)
                {
                    m_character.AnimationController.TriggerSlam();
                    SetState(State.Slamming);
                }
                else if (m_state == State.Running || m_state == State.Rolling)
                {
                    StartRoll();
                }
            }
        }

        private void UpdateState(float deltaTime)
        {
            switch (m_state)
            {
                case State.Running:
                    // The end of a side track is checked before gaps, so the rails' end drops the
                    // character onto the main track instead of into a gap.
                    if (IsAtEndOfSideTrack())
                    {
                        DropToMainTrack();
                    }
                    else if (IsOverGap())
                    {
                        StartFalling();
                    }
                    break;

                case State.SpringJumping:
                    m_character.AnimationController.SetSpringJumpValue(Mathf.Clamp01(m_stateTime / m_springTime));
                    if (m_stateTime >= m_springTime)
                    {
                        // At the end of the arc the runner is put on the spring's target track at
                        // the landing point.
                        m_trackRunner.RecalculatePosition(m_springTrack, m_springTo, TrackPiece.Lane.Any);
                        m_height = 0.0f;
                        m_character.AnimationController.TriggerLanding();
                        SetState(State.Running);
                    }
                    break;

                case State.Rolling:
                    // A gap ends the roll and falls; otherwise the roll lasts
                    // m_rollUnderAssistTime seconds.
                    if (IsOverGap())
                    {
                        EndRoll();
                        StartFalling();
                    }
                    else if (m_stateTime >= m_parameters.m_rollUnderAssistTime)
                    {
                        EndRoll();
                        SetState(State.Running);
                    }
                    break;

                case State.Jumping:
                    // The curve scales m_jumpHeight, and the time of its last key is the jump's
                    // length: with m_jumpHeight 2 and a curve value of 0.5, the height is 1. An
                    // empty curve gives height 0 and length 0, so the character lands on the next
                    // step.
                    m_height = m_parameters.m_jumpHeight * Evaluate(m_parameters.m_jumpingHeight, m_stateTime, 0.0f);
                    if (m_stateTime >= Duration(m_parameters.m_jumpingHeight))
                    {
                        Land(false);
                    }
                    break;

                case State.Slamming:
                    // The curve gives the downward speed; an empty curve falls back to
                    // m_fallingAcceleration used as a speed. At 20 units/s and a step of 0.02 s
                    // the character drops 0.4 per step.
                    m_height -= Evaluate(m_parameters.m_slamSpeed, m_stateTime, m_parameters.m_fallingAcceleration) * deltaTime;
                    if (m_height <= 0.0f)
                    {
                        Land(true);
                    }
                    break;

                case State.Falling:
                    // Lands only when coming down onto the road from above it; below it is a fall to death.
                    float previousHeight = m_height;
                    // Speed is updated before height: with an acceleration of 30 and a step of
                    // 0.02 s from rest, the speed becomes −0.6 and the height −0.012.
                    m_verticalSpeed -= m_parameters.m_fallingAcceleration * deltaTime;
                    m_height += m_verticalSpeed * deltaTime;
                    m_character.AnimationController.SetFall(Mathf.Clamp01(m_stateTime / m_parameters.m_deathFallTime));
                    // The tolerance lets a step that overshoots slightly below the road still
                    // land: with a tolerance of 0.1, a previous height of −0.05 lands, while −0.5
                    // keeps falling.
                    if (m_height <= 0.0f && previousHeight >= -m_parameters.m_groundIntersectionTolerance && !IsOverGap())
                    {
                        Land(false);
                    }
                    else if (m_stateTime >= m_parameters.m_deathFallTime)
                    {
                        // The flag is set before SetState, since SetState keeps it only when
                        // entering Dead.
                        m_deathByFall = true;
                        SetState(State.Dead);
                    }
                    break;

                case State.JumpingToEnerbeam:
                    // A gap on the way to the launch point ends in a fall. If JumpOnEnerbeam
                    // fails, the character goes back to running.
                    if (IsOverGap())
                    {
                        StartFalling();
                    }
                    else if (m_stateTime >= m_character.EnerbeamLaunchTime)
                    {
                        if (m_character.JumpOnEnerbeam())
                        {
                            SetState(State.OnEnerbeam);
                        }
                        else
                        {
                            SetState(State.Running);
                        }
                    }
                    break;

                case State.Dead:
                    // Calls OnDeathFinished once, after the character has lain on the track for
                    // m_deathLyingOnTrackDelay seconds.
                    if (!m_deathFinished && m_stateTime >= m_parameters.m_deathLyingOnTrackDelay)
                    {
                        m_deathFinished = true;
                        m_character.AnimationController.TriggerDeathFinish();
                        m_character.OnDeathFinished(m_deathByFall);
                    }
                    break;

                case State.Resurrecting:
                    if (m_stateTime >= m_character.AnimationController.ReviveFromGroundAnimDuration)
                    {
                        // Restarting this timer makes the next m_postEventAcceleration reads start
                        // from the curve's beginning.
                        m_postEventTime = 0.0f;
                        SetState(State.Running);
                    }
                    break;
            }
        }

        private float CalculateSpeedMultiplier()
        {
            switch (m_state)
            {
                case State.Dead:
                    return 0.0f;
                case State.Rolling:
                    // While rolling, only the rolling curve counts; the intro, post-event and dash
                    // factors are skipped.
                    return Evaluate(m_parameters.m_rollingSpeedMultiplier, m_stateTime, 1.0f);
            }

            // Otherwise the factors multiply: intro 0.5, post-event 0.8 and dash 2 give 0.8.
            float multiplier = m_inIntro ? m_parameters.m_introSpeedMultiplier : 1.0f;
            multiplier *= Evaluate(m_parameters.m_postEventAcceleration, m_postEventTime, 1.0f);

            if (MonoSingleton<Dashing>.Instance.IsDashing)
            {
                multiplier *= MonoSingleton<CharacterDefaultParameters>.Instance.m_characterParameters.m_dashSpeedMultiplier;
            }

            return multiplier;
        }

        private void StartJump()
        {
            if (m_state == State.Rolling)
            {
                // Leaving a roll by jumping restores the standing shape first.
                EndRoll();
            }

            m_character.AnimationController.EnterJump();
            SetState(State.Jumping);
        }

        private void StartRoll()
        {
            m_character.AnimationController.EnterRoll();
            m_character.SetShapeRolling(true);
            SetState(State.Rolling);
        }

        private void EndRoll()
        {
            m_character.AnimationController.ExitRoll();
            m_character.SetShapeRolling(false);
        }

        private void StartFalling()
        {
            // The fall starts from rest at the current height.
            m_verticalSpeed = 0.0f;
            m_character.AnimationController.TriggerFallIntoGap();
            SetState(State.Falling);
        }

        private void Land(bool fromSlam)
        {
            // Height is zeroed before the gap check, so a landing over a gap starts its fall from
            // road level.
            m_height = 0.0f;
            m_verticalSpeed = 0.0f;
            m_character.AnimationController.TriggerLanding();

            if (IsOverGap())
            {
                StartFalling();
                return;
            }

            // A slam landing fires the slam events and then goes straight into a roll.
            if (fromSlam)
            {
                m_character.AnimationController.TriggerSlamEnd();
                HLEventDispatch.GenerateEvent("OnGroundSlam");
                m_character.OnGroundSlam();
                StartRoll();
            }
            else
            {
                SetState(State.Running);
            }
        }

        // The rails (or another side track) ran out ahead of the runner.
        private bool IsAtEndOfSideTrack()
        {
            Track.Track track = m_trackRunner.GetCurrentTrack();
            // The main track never counts. A side track counts only when the runner is at or past
            // the end of its segment and no segment follows.
            return track.TrackType != Track.Track.Type.Main && m_trackRunner.SegmentProgression >= 1.0f && track.GetNextSegment(m_trackRunner.GetCurrentSegment()) == null;
        }

        private void DropToMainTrack()
        {
            Vector3 position = m_character.transform.position;
            m_trackRunner.RecalculatePosition(TracksManager.Instance.GetTrack(Track.Track.Type.Main), position, TrackPiece.Lane.Any);
            // Same height rule as LeaveEnerbeam, but the runner picks the lane with
            // TrackPiece.Lane.Any instead of the middle one.
            m_height = Mathf.Max(position.y - m_trackRunner.Position.y, 0.0f);
            m_verticalSpeed = 0.0f;
            m_character.AnimationController.SetSpringToGround(true);
            SetState(State.Falling);
        }

        private bool IsOverGap()
        {
            TrackPiece piece = m_trackRunner.GetCurrentPiece();
            // A missing piece counts as a gap, so running past the known pieces falls.
            return piece == null || piece.PieceType == TrackPiece.Type.Gap;
        }

        private void SetState(State state)
        {
            if (state != State.Dead)
            {
                m_deathByFall = false;
            }

            m_state = state;
            m_stateTime = 0.0f;
            m_deathFinished = false;
        }

        private void PlaceCharacter()
        {
            Quaternion orientation = m_trackRunner.Orientation;
            // The height is applied along the track's own up axis, so on a tilted piece the lift
            // tilts with it.
            Vector3 position = m_trackRunner.Position + orientation * Vector3.up * m_height;

            // With a rigidbody the move goes through MovePosition and MoveRotation; without one
            // the transform is set directly.
            if (m_character.CharacterRigidBody != null)
            {
                m_character.CharacterRigidBody.MovePosition(position);
                m_character.CharacterRigidBody.MoveRotation(orientation);
            }
            else
            {
                m_character.transform.position = position;
                m_character.transform.rotation = orientation;
            }
        }

        // A curve left without keys gives the fallback value.
        private static float Evaluate(AnimationCurve curve, float time, float fallback)
        {
            // A null curve also gives the fallback.
            return (curve == null || curve.length == 0) ? fallback : curve.Evaluate(time);
        }

        private static float Duration(AnimationCurve curve)
        {
            // AnimationCurve keeps its keys sorted by time, so the last key's time is the curve's
            // length; a null or empty curve gives 0.
            return (curve == null || curve.length == 0) ? 0.0f : curve.keys[curve.length - 1].time;
        }
    }
}

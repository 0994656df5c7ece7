/*
 * A playable character on the track. It runs its movement controller, animator driver, enerbeam
 * ride and post-revive invincibility, answers where it is on the track, collects power-ups and
 * meets what it runs into (obstacles, enemies, dash pads, hoops, tutorial triggers). When it dies
 * it uses a bonus revive if its ability has one left, or ends the run. A trip in the jump tutorial
 * rewinds it to the last checkpoint.
 */
using SonicDash.Cameras;
using SonicDash.Constants;
using SonicDash.Gameplay;
using SonicDash.Inventory;
using SonicDash.Objects;
using SonicDash.Player.Components;
using SonicDash.SpriteBehaviour;
using SonicDash.Sprites;
using SonicDash.Track;
using SonicDash.Utils;
using UnityEngine;

namespace SonicDash.Player
{
    /// <summary>
    /// Only the character that is the Team's CurrentCharacter moves, updates and reacts to
    /// triggers. Any other character returns early from FixedUpdate, Update and OnTriggerEnter.
    /// </summary>
    public class Character : CharacterBase
    {
        [SerializeField] private Invincibility m_invincibility;
        [SerializeField] private EnerbeamController m_enerbeamController;
        [SerializeField] private GameObject m_handBone;
        [SerializeField] private Color m_enerbeamWhipColour = Color.white;
        /// <summary>
        /// Distance that ClearPlaceablesAfterDash passes to the track when banishing placeables
        /// around the runner, for example after a revive.
        /// </summary>
        [SerializeField] private float m_clearDistanceAfterDash = 20.0f;

        /// <summary>
        /// Set from CharacterDefaultParameters in Initialise and null until then. DashDuration, the
        /// power-up durations and the dash charge amounts all need Initialise to have run first.
        /// </summary>
        private CharacterDefaultParameters.CharacterParameters m_parameters;
        private NearMissController m_nearMissController;
        /// <summary>
        /// Maps each Visitable type the character can touch to its handler. It is filled once in
        /// Awake and used on every trigger.
        /// </summary>
        private Visitor m_collisionVisitor;
        /// <summary>
        /// Makes Initialise run only once. It also tells OnDestroy, the update methods and
        /// LateUpdate whether the parts have been set up yet.
        /// </summary>
        private bool m_initialised;

        /// <summary>
        /// Seconds left on each timed power-up, where a value above zero means the power-up is
        /// active. UpdatePowerUps counts these down and EndPowerUps sets them all to zero.
        /// </summary>
        private float m_magnetTimeLeft;
        private float m_shieldTimeLeft;
        private float m_smashTimeLeft;
        /// <summary>
        /// Full length of the current score doubler, kept so ScoreDoublerModeRemaining can report a
        /// fraction instead of seconds.
        /// </summary>
        private float m_scoreDoublerTime;
        private float m_scoreDoublerTimeLeft;

        // The last rewind checkpoint passed: where a trip in the jump tutorial takes the runner back to.
        private bool m_hasCheckpoint;
        private Track.Track m_checkpointTrack;
        private TrackPiece.Lane m_checkpointLane;
        private Vector3 m_checkpointPosition;
        /// <summary>
        /// Seconds between StartRewind and the scheduled EndRewind.
        /// </summary>
        private const float RewindTime = 1.0f;

        public bool IsRewinding { get; private set; }

        /// <summary>
        /// Reached through the main-track movement controller and may be null, which is why the
        /// position properties below check it.
        /// </summary>
        public TrackRunner TrackRunner { get { return m_MainTrackMovementController.TrackRunner; } }
        public Invincibility Invincibility { get { return m_invincibility; } }
        public GameObject HandBone { get { return m_handBone; } }
        public Color EnerbeamWhipColour { get { return m_enerbeamWhipColour; } }
        public float DashDuration { get { return m_parameters.m_dashDuration; } }
        public float CooldownTimeBetweenNearMisses { get { return m_parameters.m_cooldownTimeBetweenNearMisses; } }
        public float EnerbeamLaunchTime { get { return m_enerbeamController.EnerbeamLaunchTime; } }
        public float EnerbeamInitialPullTime { get { return m_enerbeamController.EnerbeamInitialPullTime; } }
        public Vector3 CurrentPosition { get { return transform.position; } }
        public float CurrentBaseSpeed { get { return TrackRunner.CurrentSpeed; } }

        /// <summary>
        /// Fraction of the score doubler left, from 1 at pickup down to 0. For example, a 10-second
        /// doubler with 2.5 seconds left gives 0.25. It is 0 before any doubler, which also keeps
        /// the division away from zero.
        /// </summary>
        public float ScoreDoublerModeRemaining
        {
            get { return m_scoreDoublerTime > 0.0f ? m_scoreDoublerTimeLeft / m_scoreDoublerTime : 0.0f; }
        }

        public Track.Track CurrentTrack
        {
            // On the enerbeam, the enerbeam controller's spline says where the character is;
            // otherwise the track runner does, and with no runner there is no track. The segment,
            // piece, lane and progression properties below follow the same rule.
            get { return isOnEnerbeam() ? m_enerbeamController.GetCurrentTrack() : (TrackRunner == null ? null : TrackRunner.GetCurrentTrack()); }
        }

        public TrackSegment CurrentSegment
        {
            get { return isOnEnerbeam() ? m_enerbeamController.GetCurrentSegment() : (TrackRunner == null ? null : TrackRunner.GetCurrentSegment()); }
        }

        public TrackPiece CurrentPiece
        {
            get { return isOnEnerbeam() ? m_enerbeamController.GetCurrentPiece() : (TrackRunner == null ? null : TrackRunner.GetCurrentPiece()); }
        }

        public TrackPiece.Lane? CurrentLane
        {
            get
            {
                if (isOnEnerbeam())
                {
                    return m_enerbeamController.GetCurrentLane();
                }
                return TrackRunner == null ? null : TrackRunner.GetCurrentLane();
            }
        }

        public float CurrentSegmentProgression
        {
            // Progress along the enerbeam spline or along the runner's segment, and 0 when there
            // is no runner.
            get { return isOnEnerbeam() ? m_enerbeamController.SplineProgress : (TrackRunner == null ? 0.0f : TrackRunner.SegmentProgression); }
        }

        private void Awake()
        {
            m_rigidBody = GetComponent<Rigidbody>();
            m_nearMissController = GetComponentInChildren<NearMissController>();
            m_collisionVisitor = new Visitor();
            // Registering every collidable type here lets OnTriggerEnter handle any of them with a
            // single Accept call.
            m_collisionVisitor.AddVisitor(typeof(ObstacleCollision), OnHitObstacle);
            m_collisionVisitor.AddVisitor(typeof(Enemy), OnHitEnemy);
            m_collisionVisitor.AddVisitor(typeof(EnemyAttack), OnHitEnemyAttack);
            m_collisionVisitor.AddVisitor(typeof(Boss.BossPermanentMineController), OnHitBossMine);
            m_collisionVisitor.AddVisitor(typeof(PowerUp), OnHitPowerUp);
            m_collisionVisitor.AddVisitor(typeof(Dashpad), OnHitDashpad);
            m_collisionVisitor.AddVisitor(typeof(Hoop), OnHitHoop);
            m_collisionVisitor.AddVisitor(typeof(OverlayTrigger), OnHitOverlayTrigger);
            m_collisionVisitor.AddVisitor(typeof(RewindCheckpoint), OnHitRewindCheckpoint);
            // This interest is dropped again by UnregisterAllInterests in OnDestroy.
            HLEventDispatch.RegisterInterest("CutsceneFinished", this);
        }

        private void OnDestroy()
        {
            HLEventDispatch.UnregisterAllInterests(this);
            // The enerbeam controller is shut down only if Initialise ran, because only then was
            // it initialised.
            if (m_initialised)
            {
                m_enerbeamController.Shutdown();
            }
        }

        // Sets up the character's parts once the track and the defaults exist.
        public void Initialise()
        {
            if (m_initialised)
            {
                // Later calls return here, so StartRunning, TakeOver and CalcEnerbeamTrackLength
                // can all call Initialise without setting the parts up twice.
                return;
            }

            m_initialised = true;
            // Every character takes the same parameter object from the defaults singleton, so the
            // singleton must exist before the first call.
            m_parameters = MonoSingleton<CharacterDefaultParameters>.Instance.m_characterParameters;
            m_MainTrackMovementController.Initialise(this);
            m_animationController.Initialise(this);
            m_invincibility.Initialise(this);
            // The enerbeam controller takes its speed descriptor from TrackResourcesManager, so
            // that manager must also exist by the first call.
            m_enerbeamController.Initialise(this, TrackResourcesManager.Instance.GetSpeedDescriptor());
        }

        // Starts this character running on the track at the position and lane.
        public void StartRunning(Track.Track track, TrackPiece.Lane lane, Vector3 position)
        {
            // Resetting comes before placing the character on the track, so power-ups, the
            // checkpoint and any rewind from an earlier run do not carry over.
            ResetRunState();
            m_MainTrackMovementController.StartRunning(track, lane, position);
            SetActive(true);
        }

        // Carries on the run from the character it takes over from at a team swap.
        public void TakeOver(Character previous)
        {
            // The outgoing character's power-ups end, with their ended events, before this one
            // resets, so power-ups never pass to the incoming character. Its movement state is
            // then handed over by the movement controller.
            previous.EndPowerUps();
            ResetRunState();
            m_MainTrackMovementController.TakeOver(previous.MainTrackMovementController);
            SetActive(true);
        }

        private void ResetRunState()
        {
            // The checkpoint and rewind flag are cleared first. Initialise then comes before the
            // part resets, so every part has been initialised before it is reset.
            m_hasCheckpoint = false;
            IsRewinding = false;
            Initialise();
            EndPowerUps();
            m_invincibility.Reset();
            m_enerbeamController.Reset();
            m_animationController.Reset();
            m_animationController.Enabled = true;
        }

        public bool isOnEnerbeam()
        {
            return m_MainTrackMovementController.IsOnEnerbeam;
        }

        public bool isOnRails()
        {
            // True only when there is a current track and its type is Rails.
            Track.Track track = CurrentTrack;
            return track != null && track.TrackType == Track.Track.Type.Rails;
        }

        public bool IsInScoreDoublerMode()
        {
            return m_scoreDoublerTimeLeft > 0.0f;
        }

        public bool IsDebugInvincible()
        {
            return MonoSingleton<CharacterDefaultParameters>.Instance.m_characterParameters.m_debugInvincible;
        }

        public int CalcEnerbeamTrackLength()
        {
            // Initialise comes first because the enerbeam controller is set up there, so this
            // works before any run has started.
            Initialise();
            return m_enerbeamController.CalcEnerbeamTrackLength();
        }

        public void ClearPlaceablesAfterDash()
        {
            Track.Track track = CurrentTrack;
            // Off any track nothing is banished. Otherwise placeables on the current segment
            // within m_clearDistanceAfterDash of the runner are cleared.
            if (track != null)
            {
                track.BanishPlaceablesAround(CurrentSegment, CurrentPosition, m_clearDistanceAfterDash, true, false);
            }
        }

        // Called by the movement controller once the launch run is over.
        public bool JumpOnEnerbeam()
        {
            // If the hanger cannot be set up on the enerbeam track, this returns false and changes
            // nothing. Only on success is the beam controller switched on, the animation started
            // and the camera moved to follow the beam.
            if (!m_enerbeamController.SetUpHanger(TracksManager.Instance.GetTrack(Track.Track.Type.Enerbeam)))
            {
                return false;
            }

            m_enerbeamController.Enabled = true;
            m_animationController.JumpOnEnerbeam();
            CameraStateMachine.Instance.SetState(CameraStates.EnerBeamFollowing);
            return true;
        }

        public void EnerbeamFinished()
        {
            // Undoes JumpOnEnerbeam: the beam controller stops, the runner goes back to the main
            // track and the camera returns to Following.
            m_enerbeamController.Enabled = false;
            m_MainTrackMovementController.LeaveEnerbeam(TracksManager.Instance.GetTrack(Track.Track.Type.Main));
            CameraStateMachine.Instance.SetState(CameraStates.Following);
        }

        public void GetEnerbeamTransform(out Vector3 position, out Quaternion rotation)
        {
            position = transform.position;
            // The position is the character's own, but the rotation comes from the enerbeam
            // runner's orientation rather than the transform.
            rotation = m_enerbeamController.Runner.m_orientation;
        }

        public void SetShapeRolling(bool rolling)
        {
            // Without a near-miss controller among the children, the shape change is skipped.
            if (m_nearMissController != null)
            {
                if (rolling)
                {
                    m_nearMissController.SetShapeRolling();
                }
                else
                {
                    m_nearMissController.SetShapeRunning();
                }
            }
        }

        // The slam landed: Shadow's slam also sends out his mine sweep.
        public void OnGroundSlam()
        {
            // Runs only for Shadow, and only when a mine sweep controller instance exists.
            if (GetCharacterType() == CharacterDefines.Type.Shadow && ShadowMineSweepController.Instance != null)
            {
                ShadowMineSweepController.Instance.SpawnAttack();
            }
        }

        // The death animation is over: revive with the character's bonus revive, or a VIP's free
        // revives of the run, or end the run.
        public void OnDeathFinished(bool fell)
        {
            // The character's bonus revive is checked first and VIP free revives second. A VIP
            // revive is given while the VIP allowance is greater than the run's FreeVIPRevive_Run
            // stat; for example, an allowance of 2 against 1 used gives a revive.
            if (BonusReviveController.Instance != null && BonusReviveController.Instance.UseCharacterBonusRevive(GetCharacterType()))
            {
                MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.FreeCharacterAbilityRevive, 1);
                Revive();
                return;
            }
            if (MonoSingleton<Vip.VipManager>.Instance.CurrentVipFreeRevives > MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.FreeVIPRevive_Run))
            {
                MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.FreeVIPRevive, 1);
                Revive();
                return;
            }

            // With no revive left, input is switched off and EndRunning is sent with "Fell" or
            // "Died". The state writer is disposed once the event has been generated.
            EnableInput = false;
            using (PlayerStateWriter writer = new PlayerStateWriter("Run Ended"))
            {
                HLEventDispatch.GenerateEvent("EndRunning", writer, fell ? "Fell" : "Died");
            }
        }

        public void Revive()
        {
            // Power-ups end and the movement controller resurrects. Nearby placeables are cleared
            // before input comes back, so the runner does not reappear inside them.
            EndPowerUps();
            m_MainTrackMovementController.Resurrect();
            m_invincibility.Invincible = true;
            m_invincibility.JustRespawned = true;
            ClearPlaceablesAfterDash();
            EnableInput = true;
            HLEventDispatch.GenerateEvent("OnRevive");
        }

        private void FixedUpdate()
        {
            // Hibernating, uninitialised and off-turn characters do not move.
            if (Hibernate || !m_initialised || this != MonoSingleton<Team>.Instance.CurrentCharacter)
            {
                return;
            }

            // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed timestep, so both
            // controllers advance by the physics interval.
            m_MainTrackMovementController.FixedUpdate(Time.deltaTime);
            m_enerbeamController.FixedUpdate(Time.deltaTime);
        }

        private void Update()
        {
            if (Hibernate || !m_initialised || this != MonoSingleton<Team>.Instance.CurrentCharacter)
            {
                return;
            }

            // The animation, invincibility and power-up timers advance each frame, but only for
            // the current character.
            m_animationController.Update();
            m_invincibility.Update(Time.deltaTime);
            UpdatePowerUps(Time.deltaTime);
        }

        private void LateUpdate()
        {
            // Unlike the other updates, this one runs for every initialised character, whether
            // current or hibernating.
            if (m_initialised)
            {
                m_enerbeamController.LateUpdate();
            }
        }

        private void Event_CutsceneFinished()
        {
            m_MainTrackMovementController.EndIntro();
        }

        private void OnTriggerEnter(Collider collider)
        {
            // Triggers only count for the current character while input is on and it is neither
            // dead nor resurrecting. A rewind switches input off, so nothing is hit during it.
            if (this != MonoSingleton<Team>.Instance.CurrentCharacter || !EnableInput || m_MainTrackMovementController.IsDeadState || m_MainTrackMovementController.IsResurrecting())
            {
                return;
            }

            // Accept calls the handler registered in Awake for the Visitable's type. The spring
            // check runs as well, so one collider can count as both.
            Visitable visitable = collider.gameObject.GetComponent(typeof(Visitable)) as Visitable;
            if (visitable != null)
            {
                visitable.Accept(m_collisionVisitor);
            }

            // The spring may sit on the collider's own object or on any parent.
            Spring spring = collider.GetComponentInParent<Spring>();
            if (spring != null)
            {
                m_MainTrackMovementController.SpringJump(spring);
            }
        }

        // Dashing, smash mode, post-revive invincibility and the debug switch let the character through.
        private bool IsProtected()
        {
            // Post-revive invincibility and the debug switch count as protection here alongside
            // dashing and smash mode.
            return MonoSingleton<Dashing>.Instance.IsDashing || m_smashTimeLeft > 0.0f || m_invincibility.Invincible || IsDebugInvincible();
        }

        // A shield takes one hit and leaves the character briefly invincible.
        private bool UseShield()
        {
            if (m_shieldTimeLeft <= 0.0f)
            {
                // Returns false when no shield is up. Otherwise the shield is spent at once and
                // the character turns invincible, so the hit is absorbed.
                return false;
            }

            m_shieldTimeLeft = 0.0f;
            m_animationController.ShieldExpire();
            m_invincibility.Invincible = true;
            return true;
        }

        private void OnHitObstacle(Visitable element, Visitor visitor)
        {
            // Outcomes are tried in order: protected, shield, tutorial rewind, soft stumble, and
            // finally death.
            ObstacleCollision obstacle = (ObstacleCollision)element;
            if (IsProtected())
            {
                TrackObstacle trackObstacle = obstacle.GetComponentInParent<TrackObstacle>();
                // Dashing or smash mode destroys the obstacle. Invincibility or the debug switch
                // only lets the runner pass through and leaves it standing.
                if (trackObstacle != null && !m_invincibility.Invincible && !IsDebugInvincible())
                {
                    trackObstacle.Kill(true);
                }
                return;
            }

            if (UseShield())
            {
                return;
            }

            // During the gameplay tutorial a hit rewinds the runner instead of killing it, but
            // only once a checkpoint has been passed.
            if (m_hasCheckpoint && MonoSingleton<FTUE.FTUEManager>.Instance.GameplayTutorialInProgress)
            {
                StartRewind();
                return;
            }

            // With the replace-trip setting on, a soft obstacle only causes a stumble. The combo
            // is kept for characters with an unbreakable combo and broken otherwise, and the
            // runner turns invincible.
            if (obstacle.Type == ObstacleCollision.Density.Soft && MonoSingleton<CharacterDefaultParameters>.Instance.m_mainTrackMovementControllerParameters.m_replaceTripWithSofthit)
            {
                m_animationController.TriggerStumble();
                if (MonoSingleton<UnbreakableComboController>.Instance.CharacterHasUnbreakableCombo(GetCharacterType()))
                {
                    m_animationController.ProtectedCombo();
                }
                else
                {
                    MonoSingleton<Combo>.Instance.BreakCombo();
                }
                m_invincibility.Invincible = true;
                return;
            }

            // Passes true for hard obstacles and false for soft ones that reach this point.
            m_MainTrackMovementController.Die(obstacle.Type == ObstacleCollision.Density.Hard);
        }

        private void OnHitEnemy(Visitable element, Visitor visitor)
        {
            Enemy enemy = (Enemy)element;
            // Besides protection, rolling or jumping also defeats an enemy, and each kill adds
            // dash charge. Otherwise a shield absorbs the hit, and without one the runner dies.
            if (IsProtected() || m_MainTrackMovementController.IsRolling || m_MainTrackMovementController.IsJumping)
            {
                enemy.Kill();
                m_animationController.TriggerSmashModeKill();
                MonoSingleton<Dashing>.Instance.IncreaseCharge(m_parameters.m_dashChargePerKill);
                return;
            }

            if (!UseShield())
            {
                m_MainTrackMovementController.Die(true);
            }
        }

        private void OnHitEnemyAttack(Visitable element, Visitor visitor)
        {
            EnemyAttack attack = (EnemyAttack)element;
            // The || stops at the first true, so the shield is only spent when the runner is not
            // already protected. Either way the attack is destroyed.
            if (IsProtected() || UseShield())
            {
                attack.Kill();
                return;
            }

            m_MainTrackMovementController.Die(true);
        }

        // A permanent boss mine is an obstacle: a protected or shielded runner knocks it off the track.
        private void OnHitBossMine(Visitable element, Visitor visitor)
        {
            // Expects a BossMine on a parent. Mines that are not permanent are ignored here.
            BossMine mine = ((Boss.BossPermanentMineController)element).GetComponentInParent<BossMine>();
            if (mine.Type != BossMine.MineType.Permanent)
            {
                return;
            }

            if (IsProtected() || UseShield())
            {
                // Banishing goes through the mine's TrackObject, so the mine must carry one.
                mine.GetComponent<TrackObject>().Banish();
                return;
            }

            m_MainTrackMovementController.Die(true);
        }

        private void OnHitDashpad(Visitable element, Visitor visitor)
        {
            ((Dashpad)element).DeactivateCollider();
            // The pad's collider is switched off first so the same pad counts only once.
            MonoSingleton<Scoring>.Instance.AddScore(Scoring.ScoreCriteria.DashPadHit, 1.0f);
            MonoSingleton<Dashing>.Instance.IncreaseCharge(m_parameters.m_dashChargePerDashpad);
        }

        private void OnHitHoop(Visitable element, Visitor visitor)
        {
            // Each hoop scores one hoop hit.
            MonoSingleton<Scoring>.Instance.AddScore(Scoring.ScoreCriteria.Hoop, 1.0f);
            m_animationController.Hooped();
        }

        private void OnHitOverlayTrigger(Visitable element, Visitor visitor)
        {
            ((OverlayTrigger)element).Trigger();
        }

        private void OnHitRewindCheckpoint(Visitable element, Visitor visitor)
        {
            ((RewindCheckpoint)element).OnPlayerEnter();
            m_hasCheckpoint = true;
            m_checkpointTrack = TrackRunner.GetCurrentTrack();
            m_checkpointLane = TrackRunner.GetCurrentLane();
            m_checkpointPosition = TrackRunner.Position;
        }

        // A trip in the jump tutorial: the runner stops, the prompt goes, and after the rewind the
        // runner is back at the checkpoint before the prompt, to meet it and try the jump again.
        private void StartRewind()
        {
            // A second trip during a rewind is ignored.
            if (IsRewinding)
            {
                return;
            }

            IsRewinding = true;
            EnableInput = false;
            m_MainTrackMovementController.Enabled = false;
            m_animationController.EnterRewind();
            UI.OverlaySystem.Instance.HidePage(UI.OverlayPageIdentifier.gesture_up);
            // EndRewind is called by name after RewindTime seconds, and only then is the runner
            // moved back.
            Invoke("EndRewind", RewindTime);
        }

        private void EndRewind()
        {
            // Not after the run has ended, nor in a later run.
            if (!IsRewinding || !GameFlow.Instance.RunInProgress)
            {
                return;
            }

            // The runner is put back at the saved track, lane and position before input returns.
            m_MainTrackMovementController.StartRunning(m_checkpointTrack, m_checkpointLane, m_checkpointPosition);
            m_animationController.ExitRewind();
            EnableInput = true;
            IsRewinding = false;
            // The prompt shows the message it showed before the trip.
            HLEventDispatch.GenerateEvent(FTUE.FTUETutorialMessageCycler.rewind_tutorial_message);
        }

        private void OnHitPowerUp(Visitable element, Visitor visitor)
        {
            PowerUp powerUp = (PowerUp)element;
            // Every pickup is collected and counted in the stats before its own effect applies.
            powerUp.Collect();
            MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.CollectedPowerup, 1);

            SpriteInstance sprite;
            switch (powerUp.PowerUpType)
            {
                case PowerUp.Type.Magnet:
                case PowerUp.Type.OrbMagnet:
                    RingMagnetDurationBehaviour magnetDuration = MonoSingleton<SpriteInventory>.Instance.GetEquippedBehaviour<RingMagnetDurationBehaviour>(out sprite);
                    // Magnet and OrbMagnet share one timer. The event says Rings for Magnet and
                    // All for OrbMagnet. The duration is the base plus the equipped sprite's
                    // extra, for example 10 + 5 = 15 seconds, and a new pickup restarts the timer
                    // rather than adding to it.
                    m_magnetTimeLeft = m_parameters.m_magnetDuration + (magnetDuration != null ? magnetDuration.GetExtraDuration(sprite) : 0.0f);
                    m_animationController.MagnetCollect();
                    HLEventDispatch.GenerateEvent("OnMagnetActivated", powerUp.PowerUpType == PowerUp.Type.Magnet ? Magnetizer.MagneticObject.Rings : Magnetizer.MagneticObject.All);
                    break;

                case PowerUp.Type.Shield:
                    ShieldDurationBehaviour shieldDuration = MonoSingleton<SpriteInventory>.Instance.GetEquippedBehaviour<ShieldDurationBehaviour>(out sprite);
                    // A new shield pickup also restarts its timer at the base time plus the
                    // equipped sprite's extra time.
                    m_shieldTimeLeft = m_parameters.m_shieldDuration + (shieldDuration != null ? shieldDuration.GetExtraDuration(sprite) : 0.0f);
                    m_animationController.ShieldCollect();
                    break;

                case PowerUp.Type.SmashMode:
                    // Smash mode gets no sprite bonus and simply restarts at the base duration.
                    m_smashTimeLeft = m_parameters.m_smashDuration;
                    m_animationController.SmashCollect();
                    break;

                case PowerUp.Type.ScoreDoubler:
                    // Setting both the length and the time left restarts ScoreDoublerModeRemaining
                    // at 1.
                    m_scoreDoublerTime = m_scoreDoublerTimeLeft = m_parameters.m_scoreDoublerDuration;
                    m_animationController.ScoreDoublerCollect();
                    HLEventDispatch.GenerateEvent("DoubleScoreModeStarted");
                    break;

                case PowerUp.Type.RingsSmall:
                    m_animationController.SmallRingsCollect();
                    // The bundle size goes to scoring as rings collected; by default that is 10
                    // for small bundles and 25 for large.
                    MonoSingleton<Scoring>.Instance.AddScore(Scoring.ScoreCriteria.RingsCollected, m_parameters.m_smallRingBundle);
                    break;

                case PowerUp.Type.RingsLarge:
                    m_animationController.LargeRingsCollect();
                    MonoSingleton<Scoring>.Instance.AddScore(Scoring.ScoreCriteria.RingsCollected, m_parameters.m_largeRingBundle);
                    break;

                case PowerUp.Type.RedStarRing:
                    m_animationController.RSRCollect();
                    // This only raises the RSRCollected stat. The daily count kept by
                    // PowerUpManager is written separately through RSRSpawned.
                    MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.RSRCollected, 1);
                    break;

                case PowerUp.Type.Enerbeam:
                    // The enerbeam has no timer here. It hands control to the movement
                    // controller's jump toward the beam.
                    m_MainTrackMovementController.StartJumpToEnerbeam();
                    break;
            }
        }

        private void UpdatePowerUps(float deltaTime)
        {
            // Each timer changes only while above zero, and the subtraction sits inside the test
            // so the expiry fires once, on the frame it crosses zero. For example, 0.01 left with
            // a delta of 0.016 becomes -0.006 and expires; the next frame fails the first test and
            // is skipped.
            if (m_magnetTimeLeft > 0.0f && (m_magnetTimeLeft -= deltaTime) <= 0.0f)
            {
                m_animationController.MagnetExpire();
                HLEventDispatch.GenerateEvent("OnMagnetEnded");
            }

            if (m_shieldTimeLeft > 0.0f && (m_shieldTimeLeft -= deltaTime) <= 0.0f)
            {
                m_animationController.ShieldExpire();
            }

            if (m_smashTimeLeft > 0.0f && (m_smashTimeLeft -= deltaTime) <= 0.0f)
            {
                m_animationController.SmashExpire();
            }

            if (m_scoreDoublerTimeLeft > 0.0f && (m_scoreDoublerTimeLeft -= deltaTime) <= 0.0f)
            {
                m_animationController.ScoreDoublerExpire();
                HLEventDispatch.GenerateEvent("DoubleScoreModeEnded");
            }
        }

        private void EndPowerUps()
        {
            // Ended events are sent only for a magnet or score doubler that was running. All four
            // timers are then set to zero without playing any expire animations.
            if (m_magnetTimeLeft > 0.0f)
            {
                HLEventDispatch.GenerateEvent("OnMagnetEnded");
            }

            if (m_scoreDoublerTimeLeft > 0.0f)
            {
                HLEventDispatch.GenerateEvent("DoubleScoreModeEnded");
            }

            m_magnetTimeLeft = m_shieldTimeLeft = m_smashTimeLeft = m_scoreDoublerTimeLeft = 0.0f;
        }
    }
}

/*
 * Tracks first-time-user-experience progress as two 32-bit phase masks held in PlayerState, one
 * active and one completed, and moves the player through them. Completing a phase clears its
 * active bit and sets its completed bit, and the serialized m_phaseSequences table activates the
 * phases that follow it. During a run, completions are only buffered in m_pendingCompletedPhases
 * and are applied when EndRunning arrives. The Event_ methods correspond by name to the events
 * registered in Start; they seed new profiles, patch loaded or migrated profiles, toggle
 * input-disable flags around runs, and save and load pending step-telemetry IDs. Writes go through
 * PlayerStateWriter, then OnPhaseComplete and OnPhaseStart are broadcast.
 */
using UnityEngine;
using Analytics = SonicDash.Analytics;
using System;
using System.Collections.Generic;
using SonicDash.Utils;
using SonicDash.Progress;
using SonicDash.Missions;
using SonicDash.Player;
using SonicDash.Inventory;

namespace SonicDash.FTUE
{
    public class FTUEManager : MonoSingleton<FTUEManager>
    {
        /// <summary>
        /// Each value is a single bit, so phases combine with | into the int masks stored in
        /// PlayerState; FTUE steps use the low bits and gameplay tutorials start at bit 20.
        /// </summary>
        [Flags]
        public enum Phase
        {
            FTUE_Start = 1 << 0,
            FTUE_Inbox_First_Prize = 1 << 1,
            FTUE_Character_Purchase = 1 << 2,
            FTUE_Run_With_Second_Character = 1 << 3,
            FTUE_Sprite_Get_First_Drop = 1 << 4,
            FTUE_Sprite_Equip_First_sprite = 1 << 5,
            FTUE_Run_With_Sprite = 1 << 6,
            FTUE_Sprite_Get_Second_Drop = 1 << 7,
            FTUE_Events = 1 << 8,
            FTUE_TurboCharger = 1 << 9,
            Tutorial_Gameplay = 1 << 20,
            Tutorial_Knuckles = 1 << 21,
            Tutorial_Junction = 1 << 22,
            Tutorial_Enerbeam = 1 << 23,
            Tutorial_Shadow = 1 << 24,
            Tutorial_Boss = 1 << 25,
        };

        /// <summary>
        /// One rule of the sequence table: when a completed phase shares a bit with
        /// m_completedPhase, every phase in m_phasesToActivate becomes active.
        /// </summary>
        [Serializable]
        private class PhaseSequenceStep
        {
            [SerializeField, BitMask(typeof(Phase))]
            private int m_phasesToActivate;
            [SerializeField]
            private Phase m_completedPhase = Phase.FTUE_Start;

            public
                Phase GetCompletedPhase()
            {
                return m_completedPhase;
            }

            public
                int GetPhasesToActivate() 
            {
                return m_phasesToActivate;
            }
        }
        /// <summary>
        /// Scanned in full on every completion, so several entries can fire for the same phase.
        /// </summary>
        [SerializeField]
        private PhaseSequenceStep[] m_phaseSequences;

        /// <summary>
        /// Active mask for a fresh or reset profile; on load, any of these phases that are neither
        /// active nor completed are activated.
        /// </summary>
        [SerializeField, BitMask(typeof(Phase))]
        private int m_intialActiveFTUEPhases;
        /// <summary>
        /// Phases hidden from ActivePhases while ServerDispatch reports offline; they stay stored
        /// and reappear once online.
        /// </summary>
        [SerializeField, BitMask(typeof(Phase))]
        private int m_phasesThatRequireServer;
        /// <summary>
        /// Completions recorded during a run; it is cleared at StartRunning, at EndRunning after
        /// being applied, and when a profile is created.
        /// </summary>
        private BitFlags32 m_pendingCompletedPhases = (BitFlags32)0;

        /// <summary>
        /// Stored active mask with a filter applied. For example, stored 0b0101 with server-only
        /// 0b0100 while offline gives 0b0001; online, with bit 0 pending completion, it gives
        /// 0b0100. Offline only the server bits are removed, and online only the pending bits are
        /// removed.
        /// </summary>
        public int ActivePhases
        {
            get
            {
                int phases = PlayerState.Instance.ActiveFTUEPhases;
                if (!ServerDispatch.IsOnline)
                    return phases & ~m_phasesThatRequireServer;
                else
                {
                    phases &= ~m_pendingCompletedPhases.ToInt();
                    return phases;
                }
            }
        }

        /// <summary>
        /// Replaying the tutorial makes this true regardless of the phase masks.
        /// </summary>
        public bool GameplayTutorialInProgress
        {
            get
            {
                return ( IsPhaseActive(Phase.Tutorial_Gameplay) && !IsPhaseComplete( Phase.Tutorial_Gameplay ) ) || m_replayingTutorial;
            }
        }

        /// <summary>
        /// Each Show getter needs the phase active and not completed, counting pending completions
        /// as completed.
        /// </summary>
        public bool ShowEnerbeamTutorial
        {
            get { return IsPhaseActive(Phase.Tutorial_Enerbeam) && !IsPhaseComplete ( Phase.Tutorial_Enerbeam ); }
        }

        public bool ShowJunctionTutorial
        {
            get { return IsPhaseActive(Phase.Tutorial_Junction) && !IsPhaseComplete ( Phase.Tutorial_Junction ); }
        }

        public bool ShowKnucklesTutorial
        {
            get { return IsPhaseActive(Phase.Tutorial_Knuckles) && !IsPhaseComplete ( Phase.Tutorial_Knuckles ); }
        }

        public bool ShowShadowTutorial
        {
            get { return IsPhaseActive(Phase.Tutorial_Shadow) && !IsPhaseComplete ( Phase.Tutorial_Shadow ); }
        }

        public bool ShowBossTutorial
        {
            get { return IsPhaseActive(Phase.Tutorial_Boss) && !IsPhaseComplete ( Phase.Tutorial_Boss ); }
        }

        /// <summary>
        /// Set together at StartRunning while the gameplay tutorial runs, and cleared by EndRunning
        /// and SkipFTUETutorials.
        /// </summary>
        public bool LeftDisabled { get; set; }
        public bool RightDisabled { get; set; }
        public bool JumpDisabled { get; set; }
        public bool RollDisabled { get; set; }


        /// <summary>
        /// Event names broadcast through HLEventDispatch whenever the masks change.
        /// </summary>
        public const string OnPhaseStart = "OnPhaseStart";
        public const string OnPhaseComplete = "OnPhaseComplete";

        /// <summary>
        /// Registration order does not matter; each name is answered by the matching Event_ method
        /// in this class.
        /// </summary>
        protected void Start()
        {
            HLEventDispatch.RegisterInterest("EndRunning", this);
            HLEventDispatch.RegisterInterest("PlayerStateCreated", this);
            HLEventDispatch.RegisterInterest("PlayerStateLoadComplete", this);
            HLEventDispatch.RegisterInterest("OnUnlockCharacter", this);
            HLEventDispatch.RegisterInterest("StartRunning", this);
            HLEventDispatch.RegisterInterest("PlayerStateMigrated", this);
            HLEventDispatch.RegisterInterest("TeamSwapCharacterSelected", this);
            HLEventDispatch.RegisterInterest("OnPropertyStoreSave", this);
            HLEventDispatch.RegisterInterest("OnPropertyStoreLoad", this);

        }

        /// <summary>
        /// Runs every frame. Outside a run, if the inbox-prize phase is active but the local inbox
        /// is empty, it awards FTUE mission 0's reward again through its own writer.
        /// </summary>
        private void Update()
        {
            if (GameFlow.Instance != null && !GameFlow.Instance.RunInProgress && PlayerState.Instance != null && this.IsPhaseActive(Phase.FTUE_Inbox_First_Prize) && PlayerState.Instance.LocalInboxItems.Count == 0)
            {
                using (PlayerStateWriter writer = new PlayerStateWriter("FTUE Inbox Safety Check "))
                {
                    Mission ftue_mission = MissionManager.Instance.GetFTUEMission(0);
                    if ( ftue_mission != null )
                    {
                        ftue_mission.AwardReward(writer);
                    }
                }
            }

        }


        /// <summary>
        /// Ignored unless the phase is active or force is set. During a run the completion is only
        /// buffered; otherwise it is written at once. The tracking event is sent in both cases with
        /// the lowercased enum name, so Phase.Tutorial_Boss sends "tutorial_boss".
        /// </summary>
        public void CompletePhase(Phase phase, bool force = false)
        {
            if (IsPhaseActive(phase) || force)
            {
                if (GameFlow.Instance.RunInProgress)
                {
                    m_pendingCompletedPhases.set((int)phase, true);
                }
                else
                {
                    using (PlayerStateWriter w = new PlayerStateWriter("Completing FTUE stage"))
                    {
                        CompletePhaseImmediately(phase, w);
                    }
                }

                // Track tutorial completion
                string firebaseName = "af_tutorial_completion";
                Dictionary<string, string> eventParams = new Dictionary<string, string>();
                eventParams.Add("af_content_id", phase.ToString().ToLowerInvariant());
                AlleLor.TrackingEvent.Send(firebaseName, eventParams);
            }
        }

        /// <summary>
        /// Reads both masks from PlayerState.Instance and writes the results through the caller's
        /// writer, so it can share one writer with other steps, as in migration and EndRunning.
        /// </summary>
        public void CompletePhaseImmediately(Phase phase, PlayerStateWriter writer)
        {
            var current = (BitFlags32)PlayerState.Instance.ActiveFTUEPhases;
            var completed = (BitFlags32)PlayerState.Instance.CompletedFTUEPhases;

            current.set((int)phase, false);
            completed.set((int)phase, true);

            // True when any sequence entry matched, even if filtering afterwards leaves nothing
            // new active.
            var hasNewPhase = false;
            for (int i = 0; i < m_phaseSequences.Length; ++i)
            {
                if ((m_phaseSequences[i].GetCompletedPhase() & phase) != 0)
                {
					// Sets every bit of the entry's mask. The next line removes phases marked
					// completed in the stored mask, so finished phases are not reactivated.
					current.set(m_phaseSequences[i].GetPhasesToActivate(), true);
                    hasNewPhase = true;
					current = (BitFlags32) (current.ToInt() & ~PlayerState.Instance.CompletedFTUEPhases);
                }
            }

			writer.PlayerState.SetCompletedFTUEPhases(completed.ToInt());
			writer.PlayerState.SetActiveFTUEPhases(current.ToInt());
            // Runs after the new active mask is written, so a freshly activated character-purchase
            // phase gets its ring top-up.
            FTUEHackSafetyNet(writer, current);

            // OnPhaseStart is raised only when a sequence entry matched.
            HLEventDispatch.GenerateEvent(OnPhaseComplete);
            if (hasNewPhase)
            {
                HLEventDispatch.GenerateEvent(OnPhaseStart);
            }
        }

        /// <summary>
        /// ORs the whole mask into the stored active phases without checking completion, which
        /// DebugResetPhases relies on. It always raises OnPhaseStart, even when nothing changed.
        /// </summary>
        public void ActivatePhases(int mask, PlayerStateWriter writer)
        {
            var active = (BitFlags32)PlayerState.Instance.ActiveFTUEPhases;
            active.set(mask, true);
			writer.PlayerState.SetActiveFTUEPhases(active.ToInt());

            FTUEHackSafetyNet(writer, active);
            HLEventDispatch.GenerateEvent(OnPhaseStart);
        }

        /// <summary>
        /// Red star ring balance that the character-purchase phase guarantees.
        /// </summary>
        const int LowestCharacterCost = 30;
        /// <summary>
        /// Tops the balance up to exactly LowestCharacterCost while the purchase phase is in the
        /// given mask. For example, 12 rings adds 18 free rings; 30 or more adds nothing.
        /// </summary>
        public void FTUEHackSafetyNet(PlayerStateWriter writer, BitFlags32 activePhases)
        {
            if (activePhases.isSet((int)Phase.FTUE_Character_Purchase) && PlayerState.Instance.RedStarRings < LowestCharacterCost)
            {
                writer.PlayerState.AddFreeRedStarRings(LowestCharacterCost - PlayerState.Instance.RedStarRings);
            }
        }

        /// <summary>
        /// Uses the filtered ActivePhases, so server-only phases read as inactive while offline,
        /// and phases pending completion read as inactive while online.
        /// </summary>
        public bool IsAnyPhaseActive(Phase phases)
        {
            return ((BitFlags32)ActivePhases).isAnySet((int)phases);
        }

        public bool IsPhaseActive(Phase phase)
        {
            return ((BitFlags32)ActivePhases).isSet((int)phase);
        }

        /// <summary>
        /// Returns false, writing nothing, when the phase already reads as active or is completed,
        /// pending included. Otherwise it sets the bit and raises OnPhaseStart. Unlike
        /// ActivatePhases, it does not call FTUEHackSafetyNet.
        /// </summary>
        public bool ActivatePhase(PlayerStateWriter writer, Phase phase)
		{
			if(IsPhaseActive( phase ))
			{
				return false;
			}
			if(IsPhaseComplete(phase))
			{
				return false;
			}
            var mask = (BitFlags32)PlayerState.Instance.ActiveFTUEPhases;
            mask.set((int)phase, true);
            writer.PlayerState.SetActiveFTUEPhases(mask.ToInt());

            HLEventDispatch.GenerateEvent(OnPhaseStart);

			return true;
		}

		/// <summary>
		/// Same logic as the PlayerStateWriter overload; keep the two in step when changing either.
		/// </summary>
		public bool ActivatePhase(NonCriticalPlayerStateWriter writer, Phase phase)
		{
			if(IsPhaseActive( phase ))
			{
				return false;
			}
			if(IsPhaseComplete(phase))
			{
				return false;
			}
			var mask = (BitFlags32)PlayerState.Instance.ActiveFTUEPhases;
			mask.set((int)phase, true);
			writer.PlayerState.SetActiveFTUEPhases(mask.ToInt());

			HLEventDispatch.GenerateEvent(OnPhaseStart);

			return true;
		}

        /// <summary>
        /// A completion counts whether it is already stored or still pending in the current run.
        /// </summary>
        public bool IsAnyPhaseComplete(Phase phases)
        {
            return ((BitFlags32)PlayerState.Instance.CompletedFTUEPhases).isAnySet((int)phases) || m_pendingCompletedPhases.isAnySet((int)phases);
        }

        public bool IsPhaseComplete(Phase phase)
        {
            return ((BitFlags32)PlayerState.Instance.CompletedFTUEPhases).isSet((int)phase) || m_pendingCompletedPhases.isSet((int)phase);
        }

        /// <summary>
        /// True until FTUE_Run_With_Sprite is complete; phases after it, such as events or turbo
        /// charger, do not affect the result.
        /// </summary>
        public bool IsFTUEActive()
		{
			return !IsPhaseComplete( Phase.FTUE_Run_With_Sprite )	;
		}

		public bool IsEventFTUEComplete()
		{
			return IsPhaseComplete (Phase.FTUE_Events);
		}

        /// <summary>
        /// Calls to this method are removed at compile time unless the DEBUG_FTUE symbol is
        /// defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_FTUE")]
        public static void Log( object message )
        {
        }

        /// <summary>
        /// Set by ReplayTutorial and cleared by TutorialCompletedThisRun; it is not saved with the
        /// player state.
        /// </summary>
        bool m_replayingTutorial;
        public bool GetIsReplayingTutorial()
        {
            return m_replayingTutorial;
        }

        /// <summary>
        /// Balances granted once, when a new player state is created.
        /// </summary>
        [SerializeField] int m_intialRedRingBalance = 5;
        [SerializeField] int m_initialGoldRingBalance = 0;

        [SerializeField] float m_dashMultiplier = 10f;

        /// <summary>
        /// Step IDs already reported as sent but not yet written into player state. The list
        /// survives restarts through the property-store save and load handlers.
        /// </summary>
        public System.Collections.Generic.List<string> m_pendingTelemetryEvents = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Property keys: one count, plus one key per entry built from the index, such as
        /// FTUEEvent0 and FTUEEvent1.
        /// </summary>
        const string FTUEEventListCount = "FTUEEventListCount";
        const string FTUEEventListName = "FTUEEvent{0}";

        /// <summary>
        /// Called during a run, the gameplay tutorial completion is only buffered until EndRunning.
        /// </summary>
        public void TutorialCompletedThisRun()
        {
            m_replayingTutorial = false;

            // complete gameplay tutorial if i need to
            if ( IsPhaseActive( Phase.Tutorial_Gameplay ) )
            {
                CompletePhase( Phase.Tutorial_Gameplay );
            }
        }

        public float GetDashMultiplier()
        {
            return m_dashMultiplier;
        }

        /// <summary>
        /// Restores the initial active mask, clears every completion, puts back the FTUE team, sets
        /// FTUE mission 0 and resets character unlocks, all through one writer.
        /// </summary>
        public void ResetFTUETutorials()
        {
			using (PlayerStateWriter writer = new PlayerStateWriter("ResettingFTUETutorials"))
			{
				writer.PlayerState.SetActiveFTUEPhases(m_intialActiveFTUEPhases);
				writer.PlayerState.SetCompletedFTUEPhases(0);

				// Swap back to FTUE team
				CharacterLoader.Instance.SetupFTUETeam();

				MissionManager.Instance.SetFTUEMission(0, writer);

                CharacterUnLocks.Instance.ResetCharacterUnlocks(writer);
			}
  
			// Raised after the using block, so the writer has already been disposed when listeners
			// react.
			HLEventDispatch.GenerateEvent(OnPhaseComplete);
			HLEventDispatch.GenerateEvent(OnPhaseStart);
        }

        public void ReplayTutorial()
        {
            m_replayingTutorial = true;
        }

        /// <summary>
        /// Re-enables all inputs and writes completed as ~0, which sets all 32 bits, so every phase
        /// reads complete. Mission -1 is passed to SetFTUEMission.
        /// </summary>
        public void SkipFTUETutorials()
        {
            LeftDisabled = false;
            RightDisabled = false;
            JumpDisabled = false;
            RollDisabled = false;
            using (PlayerStateWriter writer = new PlayerStateWriter("skipping tutorials"))
            {
                writer.PlayerState.SetActiveFTUEPhases(0);
                writer.PlayerState.SetCompletedFTUEPhases(~0);
                MissionManager.Instance.SetFTUEMission(-1, writer);
            }
            HLEventDispatch.GenerateEvent(OnPhaseComplete);
            HLEventDispatch.GenerateEvent(OnPhaseStart);
        }

        /// <summary>
        /// No-op when the turbo charger phase is already active or complete; the boolean result is
        /// ignored.
        /// </summary>
        public void StartTurboChargerFTUE()
        {
			using (NonCriticalPlayerStateWriter writer = new NonCriticalPlayerStateWriter())
			{
				ActivatePhase( writer, Phase.FTUE_TurboCharger );
			}
		}


		#region Events
		
		/// <summary>
		/// Seeds a new profile with the initial phases and ring balances, and drops any completions
		/// pending from an earlier profile.
		/// </summary>
		private void Event_PlayerStateCreated(PlayerStateWriter writer)
        {
            writer.PlayerState.SetActiveFTUEPhases(m_intialActiveFTUEPhases);
			writer.PlayerState.SetCompletedFTUEPhases(0);
            writer.PlayerState.AddFreeRedStarRings(m_intialRedRingBalance);
			writer.PlayerState.AddRings(m_initialGoldRingBalance);
            m_pendingCompletedPhases = (BitFlags32)0;
        }

        /// <summary>
        /// Broadcasts both phase events so listeners refresh for the loaded profile, clears pending
        /// telemetry IDs, and then applies the load-time corrections below, each with its own
        /// writer.
        /// </summary>
        private void Event_PlayerStateLoadComplete(PlayerState state)
        {
            HLEventDispatch.GenerateEvent(OnPhaseComplete);
			HLEventDispatch.GenerateEvent(OnPhaseStart);

            ClearPendingTelemetryEvents();

            // Example: initial phases 0 and 20, with phase 0 completed and nothing active, leave
            // bit 20, which ActivatePhases then turns on.
            int remainingPhases = m_intialActiveFTUEPhases;
            remainingPhases &= ~state.CompletedFTUEPhases;
            remainingPhases &= ~state.ActiveFTUEPhases;

            if (remainingPhases != 0)
            {
                using (PlayerStateWriter writer = new PlayerStateWriter("FTUE activate new phases"))
                {
                    ActivatePhases(remainingPhases, writer);
                }
            }

            // The player level is the XP level plus one. For example, GetLevelForXp returning 4
            // gives level 5, which activates events when the "Events" unlock level is 5 or lower.
            if (!IsPhaseActive(Phase.FTUE_Events) && !IsPhaseComplete(Phase.FTUE_Events))
            {
				int playerLevel = ProgressLadderManager.Instance.GetLevelForXp( state.ProgressLadderAnimatedXPAmount ) + 1;
                int requiredLevel = FeatureUnlockManager.Instance.GetFeatureUnlockLevelByName("Events");
                if (playerLevel >= requiredLevel) //this is to stop players that are from 1st version of FTUE (already past event stage) from being stuck
				{
					using (PlayerStateWriter writer = new PlayerStateWriter("FTUE Locked Events Fix"))
					{
						ActivatePhases( (int)Phase.FTUE_Events, writer);
					}
				}
            }

            // When the "Sprites" unlock level is reached, the four sprite phases are marked
            // completed directly; the active mask is not touched.
            if (!IsPhaseActive(Phase.FTUE_Sprite_Get_First_Drop) && !IsPhaseComplete(Phase.FTUE_Sprite_Get_First_Drop))
            {
                int playerLevel = ProgressLadderManager.Instance.GetLevelForXp(state.ProgressLadderAnimatedXPAmount) + 1;
                int requiredLevel = FeatureUnlockManager.Instance.GetFeatureUnlockLevelByName("Sprites");
                if (playerLevel >= requiredLevel) //this is to stop players that are from 1st version of FTUE (already past event stage) from being stuck
                {
                    using (PlayerStateWriter writer = new PlayerStateWriter("FTUE Locked Sprites Fix"))
                    {
                        BitFlags32 completed = (BitFlags32)PlayerState.Instance.CompletedFTUEPhases;
                        completed.set((int)Phase.FTUE_Sprite_Get_First_Drop, true);
                        completed.set((int)Phase.FTUE_Sprite_Equip_First_sprite, true);
                        completed.set((int)Phase.FTUE_Run_With_Sprite, true);
                        completed.set((int)Phase.FTUE_Sprite_Get_Second_Drop, true);
                        writer.PlayerState.SetCompletedFTUEPhases(completed.ToInt());
                    }
                }
            }


            // Same top-up as FTUEHackSafetyNet, for profiles loaded with the purchase phase
            // already active.
            if (IsPhaseActive(Phase.FTUE_Character_Purchase) && PlayerState.Instance.RedStarRings < LowestCharacterCost)
            {
                using (PlayerStateWriter writer = new PlayerStateWriter("FTUE Not enough money check"))
                {
                    writer.PlayerState.AddFreeRedStarRings(LowestCharacterCost - PlayerState.Instance.RedStarRings);
                }
            }

        }

		// called by isolated gameplay scenes that connect to FTUEManager via gamemanager game object
		// do not use in new code, there is a better way to do this
		public void CompleteEnerbeamTutorial()
		{
			CompletePhase(Phase.Tutorial_Enerbeam);
		}

		// called by isolated gameplay scenes that connect to FTUEManager via gamemanager game object
		// do not use in new code, there is a better way to do this
		public void CompleteKnucklesTutorial()
		{
			CompletePhase(Phase.Tutorial_Knuckles);
		}

		// called by isolated gameplay scenes that connect to FTUEManager via gamemanager game object
		// do not use in new code, there is a better way to do this
		public void CompleteShadowTutorial()
		{
			CompletePhase(Phase.Tutorial_Shadow);
		}

		// called by isolated gameplay scenes that connect to FTUEManager via gamemanager game object
		// do not use in new code, there is a better way to do this
		public void CompleteBossTutorial()
		{
			CompletePhase(Phase.Tutorial_Boss);
		}

        /// <summary>
        /// ActivatePhases raises OnPhaseStart before the completed mask is reduced, so listeners
        /// briefly see the phases as both active and completed.
        /// </summary>
        public void DebugResetPhases(int phases)
        {
            using (PlayerStateWriter w = new PlayerStateWriter("Debug Reset FTUE Phases"))
            {
                ActivatePhases(phases, w);
                w.PlayerState.SetCompletedFTUEPhases(PlayerState.Instance.CompletedFTUEPhases & ~phases);
            }
        }

        /// <summary>
        /// Restores normal time scale and inputs, then applies buffered completions through the
        /// run's writer in ascending bit order. For example, pending bits 1 and 20 give two
        /// CompletePhaseImmediately calls, FTUE_Inbox_First_Prize first and then Tutorial_Gameplay.
        /// Each completion can activate sequence phases, and the buffer is then cleared.
        /// </summary>
        private void Event_EndRunning(PlayerStateWriter writer, string reason)
        {
            TimeScaler.Game = 1f;
            LeftDisabled = false;
            RightDisabled = false;
            JumpDisabled = false;
            RollDisabled = false;

            if (m_pendingCompletedPhases.ToInt() != 0)
            {
                for (int i = 0; i < 32; ++i)
                {
                    if (m_pendingCompletedPhases.isSet(1 << i))
                    {
                        CompletePhaseImmediately((Phase)(1 << i), writer);
                    }
                }
            }
            m_pendingCompletedPhases = (BitFlags32)0;
        }

        /// <summary>
        /// Locks all four inputs while the gameplay tutorial runs, and starts the run with an empty
        /// completion buffer.
        /// </summary>
        private void Event_StartRunning()
        {
            if (GameplayTutorialInProgress)
            {
                JumpDisabled = true;
                RollDisabled = true;
                LeftDisabled = true;
                RightDisabled = true;
            }
            m_pendingCompletedPhases = (BitFlags32)0;
        }

        /// <summary>
        /// CompletePhase ignores this unless the junction tutorial is active, so later team swaps
        /// do nothing.
        /// </summary>
        private void Event_TeamSwapCharacterSelected()
        {
            CompletePhase(Phase.Tutorial_Junction);
        }

        /// <summary>
        /// Sends only while the total run count stat is exactly 1 and a telemetry component is
        /// assigned; the component's own checks still apply.
        /// </summary>
        public void FirstRunTelemetry()
        {
            if ( MonoSingleton<PlayerStats>.Instance.GetStat ( PlayerStats.Stat.NumberOfRuns_TotalProfile ) == 1 && m_firstRunDeathTelemetry != null )
            {
                m_firstRunDeathTelemetry.TriggerFTUEActionTelemetryEvent ();
            }
        }

        /// <summary>
        /// Optional scene references; both call sites skip the send when they are null.
        /// </summary>
        [SerializeField] private FTUEActionTelemetryEvent m_firstRunDeathTelemetry;
        [SerializeField] private FTUEActionTelemetryEvent m_purchase3rdCharacterTelemetry;

        /// <summary>
        /// Fires only when the unlocked-character count stat is exactly 2.
        /// </summary>
        private void Event_OnUnlockCharacter ( PlayerStateWriter writer )
        {
            if ( MonoSingleton<PlayerStats>.Instance.GetStat ( PlayerStats.Stat.CharactersUnlocked_TotalProfile ) == 2 && m_purchase3rdCharacterTelemetry != null )
            {
                m_purchase3rdCharacterTelemetry.TriggerFTUEActionTelemetryEvent ();
            }
        }

		/// <summary>
		/// Clears all active phases and marks eleven phases complete; Knuckles, Enerbeam, Shadow,
		/// Boss and TurboCharger are left incomplete.
		/// </summary>
		private void CompleteFTUE(PlayerStateWriter writer)
		{
            writer.PlayerState.SetActiveFTUEPhases(0);
            writer.PlayerState.SetCompletedFTUEPhases((int)(Phase.Tutorial_Junction | Phase.Tutorial_Gameplay | Phase.FTUE_Events | Phase.FTUE_Sprite_Get_Second_Drop | Phase.FTUE_Run_With_Sprite | Phase.FTUE_Sprite_Equip_First_sprite | Phase.FTUE_Sprite_Get_First_Drop | Phase.FTUE_Run_With_Second_Character | Phase.FTUE_Character_Purchase | Phase.FTUE_Inbox_First_Prize | Phase.FTUE_Start));
		}

        /// <summary>
        /// Each block handles one exact version step, so a single call runs at most one of them.
        /// The old profile's fields come from migrationState, and the results go through writer.
        /// </summary>
        private void Event_PlayerStateMigrated(PlayerStateWriter writer, PlayerState migrationState, int newVersion)
        {
            // Moves the inbox, purchase and second-character phases from active to completed for
            // profiles on FTUE mission 2 or later.
            if (newVersion == 6 && migrationState.ProfileAPIVersion == 5)
            {
                if (migrationState.FTUEMission >= 2)
                {
                    BitFlags32 activePhases = (BitFlags32)migrationState.ActiveFTUEPhases;
                    BitFlags32 completedPhases = (BitFlags32)migrationState.CompletedFTUEPhases;
                    activePhases.set((int)Phase.FTUE_Inbox_First_Prize, false);
                    activePhases.set((int)Phase.FTUE_Character_Purchase, false);
                    activePhases.set((int)Phase.FTUE_Run_With_Second_Character, false);
                    completedPhases.set((int)Phase.FTUE_Inbox_First_Prize, true);
                    completedPhases.set((int)Phase.FTUE_Character_Purchase, true);
                    completedPhases.set((int)Phase.FTUE_Run_With_Second_Character, true);
                    writer.PlayerState.SetActiveFTUEPhases(activePhases.ToInt());
                    writer.PlayerState.SetCompletedFTUEPhases(completedPhases.ToInt());
                }
            }

            if (newVersion == 4 && migrationState.ProfileAPIVersion == 3)
            {
                //unlock events FTUE
                writer.PlayerState.SetActiveFTUEPhases(PlayerState.Instance.ActiveFTUEPhases & ~(512 | 1024 | 2048) );

                //ok, we have converted FTUE over, however, if the player was previously locked at sprite token FTUE,
                //then they will have the post sprite FTUE completed already. We don't want to move them back a FTUE and
                //prompt them about sprite tokens. instead we will set the post sprite FTUE as complete.
                if ( (PlayerState.Instance.ActiveFTUEPhases & 64) != 0 )
                {
                    // & binds tighter than |, so this clears bit 64 and then sets bit 128.
                    writer.PlayerState.SetActiveFTUEPhases( PlayerState.Instance.ActiveFTUEPhases & ~64 | 128 );
                }
            }

            // switch from version 2 to 3, including migration from hell version.
            if (newVersion == 3 && migrationState.ProfileAPIVersion == 2)
            {
                bool gameplayTutorialComplete = Convert.ToBoolean( migrationState.GameplayTutorialComplete );
                bool knucklesTutorialComplete = migrationState.KnucklesTutorialComplete;
                bool enerbeamTutorialComplete = Convert.ToBoolean(migrationState.EnerbeamTutorialComplete);
                // A profile that reached the old final step has the whole FTUE completed outright.
                if (migrationState.FTUEState.ContainsKey("FTUE_Final"))
                {
                    // complete all
                    CompleteFTUE(writer);
                }
                else // first time migrating
                {
                    // Otherwise the masks are rebuilt from scratch, and completions are replayed
                    // through CompletePhaseImmediately so the sequence table activates each
                    // follow-on phase.
                    writer.PlayerState.SetActiveFTUEPhases(m_intialActiveFTUEPhases);
                    writer.PlayerState.SetCompletedFTUEPhases(0);

                    if (gameplayTutorialComplete && migrationState.FTUEMission > 0)
                    {
                        CompletePhaseImmediately(Phase.FTUE_Start, writer);
                        CompletePhaseImmediately(Phase.Tutorial_Gameplay, writer);

                        if (migrationState.FTUEMission == 1)
                        {
                            // Every bit except Sonic's character ID. If that ID were 0, the mask
                            // would be ~1, and an unlock mask of 0b101 would still be nonzero,
                            // meaning another character was owned.
                            int NotSonicMask = ~(1 << SonicDash.Constants.CharacterDefines.GetCharacterID(SonicDash.Constants.CharacterDefines.Type.Sonic));
                            if ((migrationState.CharacterUnlocks & NotSonicMask) != 0)
                            {
                                CompletePhaseImmediately(Phase.FTUE_Inbox_First_Prize, writer);
                                CompletePhaseImmediately(Phase.FTUE_Character_Purchase, writer);
                            }
                            else if (migrationState.RedStarRings >= LowestCharacterCost)
                            {
                                CompletePhaseImmediately(Phase.FTUE_Inbox_First_Prize, writer);
                            }
                        }
                        else
                        {
                            CompletePhaseImmediately(Phase.FTUE_Inbox_First_Prize, writer);
                            CompletePhaseImmediately(Phase.FTUE_Character_Purchase, writer);
                            CompletePhaseImmediately(Phase.FTUE_Run_With_Second_Character, writer);
                            CompletePhaseImmediately(Phase.Tutorial_Junction, writer);

                            // Mission 2 completes the sprite steps only as far as the inventory
                            // shows; later missions complete them all and take the Knuckles and
                            // Enerbeam flags from the old profile.
                            if (migrationState.FTUEMission == 2)
                            {
                                if (migrationState.SpriteInventoryState.Count > 0)
                                {
                                    CompletePhaseImmediately(Phase.FTUE_Sprite_Get_First_Drop, writer);
                                    int tokenCount = 0;
                                    // Checks only the first three slots, treating -1 as empty; one
                                    // filled slot is enough to complete the equip step.
                                    for (int i = 0; i < 3; ++i)
                                    {
                                        if (migrationState.SpriteSlots[i] != -1)
                                        {
                                            tokenCount++;
                                        }
                                    }
                                    if (tokenCount > 0)
                                    {
                                        CompletePhaseImmediately(Phase.FTUE_Sprite_Equip_First_sprite, writer);
                                    }
                                }
                            }
                            else
                            {
                                CompletePhaseImmediately(Phase.FTUE_Sprite_Get_First_Drop, writer);
                                CompletePhaseImmediately(Phase.FTUE_Sprite_Equip_First_sprite, writer);
                                CompletePhaseImmediately(Phase.FTUE_Run_With_Sprite, writer);
                                if (knucklesTutorialComplete)
                                {
                                    CompletePhaseImmediately(Phase.Tutorial_Knuckles, writer);
                                }
                                if (enerbeamTutorialComplete)
                                {
                                    CompletePhaseImmediately(Phase.Tutorial_Enerbeam, writer);
                                }
                            }
                        }
                    }
                }
            }
        }

		#endregion

        /// <summary>
        /// Adds each step ID at most once, so repeated triggers keep a single entry.
        /// </summary>
        public void LogFTUITelemetryEvent(string stepid)
        {
            if (!m_pendingTelemetryEvents.Contains(stepid))
            {
                m_pendingTelemetryEvents.Add(stepid);
            }
        }

        /// <summary>
        /// True for IDs saved in player state or still pending in this session.
        /// </summary>
        public bool HasTelemetryEventBeenSent(string stepid)
        {
            if (PlayerState.Instance.FTUEActionsTriggered.Contains(stepid))
            {
                return true;
            }
            return m_pendingTelemetryEvents.Contains(stepid);
        }


        /// <summary>
        /// Writes every pending ID through the caller's writer, then empties the list so the IDs
        /// are not written twice.
        /// </summary>
        public void PostTelemetryEvents(PlayerStateWriter writer)
        {
            for (int i = 0; i < m_pendingTelemetryEvents.Count; ++i)
            {
                writer.PlayerState.LogFTUEActionTriggered(m_pendingTelemetryEvents[i]);
            }
            ClearPendingTelemetryEvents();
        }

        public void ClearPendingTelemetryEvents()
        {
            m_pendingTelemetryEvents.Clear();
        }

        /// <summary>
        /// Writes the count first, so the load handler knows how many indexed keys to read.
        /// </summary>
        private void Event_OnPropertyStoreSave(HLPropertyList propertyList)
        {
            propertyList.AddProperty<int>(FTUEEventListCount, m_pendingTelemetryEvents.Count);
            for (int i = 0; i < m_pendingTelemetryEvents.Count; ++i)
            {
                string propertyName = string.Format(FTUEEventListName, i.ToString());
                propertyList.AddProperty<string>(propertyName, m_pendingTelemetryEvents[i]);
            }
        }

        /// <summary>
        /// Clears first; when the count key is missing the list stays empty, otherwise entries are
        /// read in index order.
        /// </summary>
        private void Event_OnPropertyStoreLoad(HLPropertyList propertyList)
        {
            m_pendingTelemetryEvents.Clear();
            if (propertyList.PropertyValid(FTUEEventListCount))
            {
                int count = propertyList.AsInt(FTUEEventListCount);
                for (int i = 0; i < count; ++i)
                {
                    string propertyName = string.Format(FTUEEventListName, i.ToString());
                    m_pendingTelemetryEvents.Add(propertyList.AsString(propertyName));
                }
            }
        }
    }
}

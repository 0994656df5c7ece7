/*
 * Drives the dash meter as a three-state machine polled in Update. Filling collects charge from
 * IncreaseCharge up to the limit; Charged waits for a double tap or a request; Dashing drains the
 * charge over the character's dash duration. Request methods only set flags that the next Update
 * consumes. A tunnel, or getting far enough into a turn, pauses the drain and tops up the charge.
 * The dash ends only when the charge is zero and the track just ahead has no gap or drop.
 * OnDashFilled, OnDashActivated and OnDashEnded are raised for the ability controllers listening
 * to them.
 */
using SonicDash.Cameras;
using SonicDash.Constants;
using SonicDash.Sprites;
using SonicDash.SpriteBehaviour;
using SonicDash.FTUE;
using SonicDash.Inventory;
using SonicDash.Player;
using SonicDash.Track;
using UnityEngine;


namespace SonicDash.Gameplay
{	
	public class Dashing : MonoSingleton<Dashing>
	{
		/// <summary>
		/// Full-meter value. Charge stays within 0 to this value, and GetChargeProgress divides by
		/// it to give 0 to 1.
		/// </summary>
		private const float ChargeLimit = 100.0f;
		/// <summary>
		/// Seconds of travel, scaled by current speed in IsSafeToStopDashing, that must be free of
		/// gaps and drops before a dash may end. At 0, the look-ahead to the next piece never
		/// triggers.
		/// </summary>
		public float m_gracePeriodTime = 0.0f;

		/// <summary>
		/// Each draining frame at or below this charge calls EndingDashing, so the animation can
		/// signal that the dash is about to run out.
		/// </summary>
		public float m_lowChargeRemainingWarningThreshold = 0.0f;

		// Up to 15% progress on a turn before pausing the dash
		[SerializeField] float m_progressOnTurnBeforePausingDash = 0.15f;
		/// <summary>
		/// Added on top of the remaining charge when a forced stop pauses the dash, capped at the
		/// limit.
		/// </summary>
		[SerializeField] float m_extraChargeAwardedWhenPaused = 15.0f;

		private enum State
		{
			Filling,
			Charged,
			Dashing
		}

		private State m_state = State.Filling;
		private float m_dashCharge = 0.0f;
		private bool m_dashRequested = false;
		/// <summary>
		/// Zero means not paused; otherwise it holds the topped-up charge stored at the pause.
		/// Update, Event_ExitTunnel and the drain branch all use it as the paused flag.
		/// </summary>
		private float m_dashPausedAt = 0.0f;
		private bool m_instantDashRequested = false;
        /// <summary>
        /// Final dash and head start both skip the equipped sprite's extra duration and its effect.
        /// </summary>
        private bool m_doFinalDash = false;
        private bool m_doHeadStart = false;

		public void RequestInstantDash()
		{
			m_instantDashRequested = true;
		}

		public void RequestDash()
		{
			m_dashRequested = true;
		}

        public void RequestFinalDash()
        {
            m_doFinalDash = true;
        }

        public void RequestHeadStart()
        {
            m_doHeadStart = true;

            // A head start is an instant dash with the sprite bonus left out.
            RequestInstantDash();
        }

		public bool IsDashing
		{
			get
			{
				return m_state == State.Dashing;
			}
		}

		public float IncreaseCharge(float amount)
		{
            Sprites.SpriteInstance sprite;
            DashBarFillBehaviour dashMeterFillBehaviour = MonoSingleton<SpriteInventory>.Instance.GetEquippedBehaviour<DashBarFillBehaviour>( out sprite );
            if ( dashMeterFillBehaviour )
            { 
                // The equipped sprite multiplier applies before the tutorial multiplier. For
                // example, 10 with a 1.5 sprite multiplier becomes 15.
                amount *= dashMeterFillBehaviour.GetFillMultiplier( sprite, false );
            }
			
			// Increase gain during FTUE stages.
			if(FTUEManager.Instance.GameplayTutorialInProgress)
			{
				amount *= FTUEManager.Instance.GetDashMultiplier();
			}

			// Charge collects only while Filling. In Charged or Dashing the amount is discarded,
			// but the current charge is still returned.
			if(State.Filling == m_state)
			{
				m_dashCharge += amount;
				if(m_dashCharge > ChargeLimit)
				{
					m_dashCharge = ChargeLimit;
				}
			}

			return m_dashCharge;
		}

		public float GetChargeProgress()
		{
			return m_dashCharge / ChargeLimit;
		}

		public void FillDashMeter()
		{
			// Forces Filling with a full meter, so the next Update moves to Charged and raises
			// OnDashFilled.
			m_state = State.Filling;
			m_dashCharge = ChargeLimit;
		}

		public void DepleteDashMeter()
		{
			// Leaves the state unchanged. During a dash, the zero charge makes the next Update try
			// to end it.
			m_dashCharge = 0.0f;
		}

		public bool CanDash()
		{
			Player.Character character = Team.Instance.CurrentCharacter;
			return !character.MainTrackMovementController.IsDeadState
				&& !character.MainTrackMovementController.IsFallingState
				&& !character.MainTrackMovementController.IsJumpingToEnerbeam()
				&& !character.MainTrackMovementController.IsSlamming()
				&& !PauseSystem.Instance.IsPaused;
		}

		private void Start()
		{
			HLEventDispatch.RegisterInterest("StartRunning", this);
			HLEventDispatch.RegisterInterest("EndRunning", this);
			HLEventDispatch.RegisterInterest("ExitTunnel", this);
			HLEventDispatch.RegisterInterest("StartTeamSwap", this);
			HLEventDispatch.RegisterInterest("TeamSwapCharacterSelected", this);
			HLEventDispatch.RegisterInterest( "OnRevive", this );
		}

		private void Update()
		{
			// Check if we can resume
			if(m_dashPausedAt != 0.0f && !IsForcedStopNeeded())
			{
				m_dashPausedAt = 0.0f;
				CameraStateMachine.Instance.SetState(CameraStates.Dashing);
			}

			if(m_instantDashRequested)
			{
				// An instant request skips filling and leaves a pending request in Charged.
				// Because the branches below are an if/else chain, the Charged-and-requested
				// branch starts the dash in this same frame.
				m_dashCharge = ChargeLimit;
				m_dashRequested = true;
				m_dashPausedAt = 0.0f;
				m_state = State.Charged;
				m_instantDashRequested = false;
			}

			// Exact equality holds because IncreaseCharge and FillDashMeter set the charge to
			// exactly ChargeLimit when full.
			if(m_state == State.Filling && m_dashCharge == ChargeLimit)
			{
				HLEventDispatch.GenerateEvent("OnDashFilled");
				m_state = State.Charged;
			}
			else if(m_state == State.Charged && !m_dashRequested)
			{
				if(SimpleGestureMonitor.Instance.DoubleTapDetected() && CanDash())
				{
					RequestDash();
				}
			}
			else if(m_state == State.Charged && m_dashRequested)
			{
				// On a blocked start, this frame ends before the end-of-dash check below runs.
				if(!CanStartDashingAndClearRequestIfNeeded())
				{
					return;
				}

				TracksManager.Instance.GetTrack(Track.Track.Type.Main).HideObjectsWhenDashing(false);

				HLEventDispatch.GenerateEvent("OnDashActivated");
				MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.UsedDash, 1);
				m_dashRequested = false;
				m_state = State.Dashing;
				Team.Instance.CurrentCharacter.AnimationController.TriggerEnterDashing();
				CameraStateMachine.Instance.SetState(CameraStates.Dashing);

                // The sprite effect shows only for an ordinary dash.
                if ( !m_doFinalDash && !m_doHeadStart )
                {
					Sprites.SpriteInstance sprite;
					DashDurationBehaviour dashDurationBehaviour = MonoSingleton<SpriteInventory>.Instance.GetEquippedBehaviour<DashDurationBehaviour>( out sprite );
					if( dashDurationBehaviour != null && sprite != null )
					{
						sprite.SetEffectActive( true );
					}
				}

            }
			else if(m_state == State.Dashing && m_dashCharge > 0.0f && m_dashPausedAt == 0.0f && !Team.Instance.CurrentCharacter.MainTrackMovementController.IsFallingState)
			{
                // Draining runs only while not paused and not falling. Death empties the meter so
                // the end-of-dash block below runs this frame.
                if (Team.Instance.CurrentCharacter.MainTrackMovementController.IsDeadState)
                {
                    m_dashCharge = 0.0f;
                }

				float dashDuration = Team.Instance.CurrentCharacter.DashDuration;

                if ( !m_doFinalDash && !m_doHeadStart )
                {
					Sprites.SpriteInstance sprite;
					DashDurationBehaviour dashDurationBehaviour = MonoSingleton<SpriteInventory>.Instance.GetEquippedBehaviour<DashDurationBehaviour>( out sprite );
					if( dashDurationBehaviour )
					{
						dashDuration += dashDurationBehaviour.GetExtraDuration( sprite, false );
					}
				}

				// The drain spreads a full meter over the duration. With 5 seconds that is 20 per
				// second, about 0.33 per frame at 60 fps. A dash started from a topped-up or
				// partial charge ends correspondingly sooner.
				float decreasePerSecond = ChargeLimit / dashDuration;
				m_dashCharge -= decreasePerSecond * Time.deltaTime;

				if(m_dashCharge <= m_lowChargeRemainingWarningThreshold)
				{
					Team.Instance.CurrentCharacter.AnimationController.EndingDashing();
				}

				if(IsForcedStopNeeded())
				{
					// Need to pause the charge here
					m_dashPausedAt = Mathf.Min(m_dashCharge + m_extraChargeAwardedWhenPaused, ChargeLimit);
					// For example, 40 remaining becomes 55 with the default top-up and stays
					// there, because the drain branch skips while paused.
					m_dashCharge = m_dashPausedAt;
					CameraStateMachine.Instance.SetState(CameraStates.Following);
				}

				// The clamp makes the exact zero test below fire after the last partial frame.
				if(m_dashCharge < 0.0f)
				{
					m_dashCharge = 0.0f;
				}
			}

			if(State.Dashing == m_state && m_dashCharge == 0.0f)
			{
				// If the track ahead is not clear, the dash goes on at zero charge and this check
				// repeats every frame until it passes.
				if(!IsSafeToStopDashing())
				{
					return;
				}

				TracksManager.Instance.GetTrack(Track.Track.Type.Main).HideObjectsWhenDashing(true);

				HLEventDispatch.GenerateEvent("OnDashEnded");
				Team.Instance.CurrentCharacter.AnimationController.TriggerExitDashing();
				Team.Instance.CurrentCharacter.ClearPlaceablesAfterDash();

				CameraStateMachine.Instance.SetState(CameraStates.Following);
				m_state = State.Filling;

				Sprites.SpriteInstance sprite;
				DashDurationBehaviour dashDurationBehaviour = MonoSingleton<SpriteInventory>.Instance.GetEquippedBehaviour<DashDurationBehaviour>( out sprite );
				if( dashDurationBehaviour != null && sprite != null )
				{
					sprite.SetEffectActive( false );
				}

                // The flags are cleared so the next ordinary dash gets the sprite bonus and effect
                // again.
                m_doHeadStart = false;
                m_doFinalDash = false;
                m_instantDashRequested = false;
            }
        }

		private bool IsSafeToStopDashing()
		{
			// Make sure we can safely stop dashing - no obstacles and no turns soon
			Player.Character player = Team.Instance.CurrentCharacter;
			// Look-ahead equals speed times grace time; for example, 20 × 0.5 gives 10. It is
			// compared squared against the next piece's offset, which avoids a square root.
			float amountOfTrackToCheck = player.TrackRunner.CurrentModifiedSpeed * m_gracePeriodTime;
			float amountOfTrackToCheckSquared = amountOfTrackToCheck * amountOfTrackToCheck;

			TrackSegment currentTrackSegment = player.CurrentSegment;
			// Any missing segment or piece counts as not safe, which only delays the end of the
			// dash.
			if(currentTrackSegment == null)
			{
				return false;
			}
			TrackSegment nextSegment = player.CurrentTrack.GetNextSegment(currentTrackSegment);
			if(nextSegment == null)
			{
				return false;
			}
			TrackSegment nextNextSegment = player.CurrentTrack.GetNextSegment(nextSegment);
			if(nextNextSegment == null)
			{
				return false;
			}
			// GetValueOrDefault uses the lane type's default value when the character has no
			// current lane.
			TrackPiece firstCheck = currentTrackSegment.GetPiece(player.CurrentLane.GetValueOrDefault());
			if(firstCheck == null)
			{
				return false;
			}
			TrackPiece secondCheck = nextSegment.GetPiece(player.CurrentLane.GetValueOrDefault());
			if(secondCheck == null)
			{
				return false;
			}
			
			// Check that we are not currently in a transition to down
			if(firstCheck.PieceType == TrackPiece.Type.Gap || nextSegment.DiffLevelWithPrevious(currentTrackSegment, (int)firstCheck.PieceLane) < 0)
			{
				return false;
			}

			// Check that we don't have an upcoming transition
			if((secondCheck.transform.position - player.CurrentPosition).sqrMagnitude < amountOfTrackToCheckSquared)
			{
				// Only when the next piece lies within the look-ahead can a gap there, or a drop
				// into the segment after it, block stopping.
				if(secondCheck.PieceType == TrackPiece.Type.Gap || nextNextSegment.DiffLevelWithPrevious(nextSegment, (int)secondCheck.PieceLane) < 0)
				{
					return false;
				}
			}

			return true;
		}

		private bool CanStartDashingAndClearRequestIfNeeded()
		{
			Player.Character player = Team.Instance.CurrentCharacter;
			TrackPiece checkSegment = player.CurrentSegment.GetPiece(player.CurrentLane.GetValueOrDefault());
						
			if(checkSegment.PieceType == TrackPiece.Type.Tunnel ||
				checkSegment.PieceType == TrackPiece.Type.TurnLeft ||
				checkSegment.PieceType == TrackPiece.Type.TurnRight)
			{
				// Can't dash in these circumstances, so the request is cleared.
				m_dashRequested = false;
				return false;
			}
			
            // Enerbeam and resurrection return without clearing the request, so the dash starts
            // once they end. Tunnel, turn and death clear it, and a new double tap is needed.
            if ( player.isOnEnerbeam() || player.MainTrackMovementController.IsJumpingToEnerbeam() )
			{
				return false;
			}
			
			if(player.MainTrackMovementController.IsResurrecting())
			{
				return false;
			}

			if(player.MainTrackMovementController.IsDeadState)
			{
				m_dashRequested = false;
				return false;
			}

			return true;
		}

		private bool IsForcedStopNeeded()
		{
			Player.Character player = Team.Instance.CurrentCharacter;
			if(null == player){ return false; }
			TrackSegment currentTrackSegment = player.CurrentSegment;
			if(null == currentTrackSegment){ return false;}
			TrackPiece piece = currentTrackSegment.GetPiece(player.CurrentLane.GetValueOrDefault());
			if(null == piece){ return false; }

			// Tunnels force a stop anywhere. Turns force one only once CurrentSegmentProgression
			// reaches the threshold.
			if(piece.PieceType == TrackPiece.Type.Tunnel ||
				((piece.PieceType == TrackPiece.Type.TurnLeft || piece.PieceType == TrackPiece.Type.TurnRight)
				&& Team.Instance.CurrentCharacter.CurrentSegmentProgression >= m_progressOnTurnBeforePausingDash))
			{
				return true;
			}

			return false;
		}

		public void ResetState()
		{
			// Returns to an empty Filling meter with no pending requests or pause, and turns the
			// sprite effect off. Run start and run end both call this.
			m_dashCharge = 0.0f;
			m_dashRequested = false;
			m_instantDashRequested = false;
			m_doHeadStart = false;
			m_doFinalDash = false;
			m_dashPausedAt = 0.0f;
			m_state = State.Filling;

			Sprites.SpriteInstance sprite;
			DashDurationBehaviour dashDurationBehaviour = MonoSingleton<SpriteInventory>.Instance.GetEquippedBehaviour<DashDurationBehaviour>( out sprite );
			if( dashDurationBehaviour != null && sprite != null )
			{
				sprite.SetEffectActive( false );
			}
		}

		void Event_StartRunning()
		{
			ResetState();
		}

		void Event_EndRunning(PlayerStateWriter writer, string reason)
		{
			ResetState();
		}

		void Event_OnRevive() {
			// If we're dashing we need to fill the meter so there is a fill event when we re-dash.
			if ( m_doFinalDash )
            {
                // ResetState clears m_doFinalDash, so it is set again afterwards. The instant
                // request then refills the meter and restarts the final dash on the next Update.
                ResetState();

                m_doFinalDash = true;
                RequestInstantDash();
			}
        }

		void Event_ExitTunnel()
		{
			// Entering a tunnel can pause the dashing.
			if(m_dashPausedAt > 0.0f)
			{
				// Resumes immediately on tunnel exit rather than waiting for the resume check in
				// Update.
				m_dashPausedAt = 0.0f;
				CameraStateMachine.Instance.SetState(CameraStates.Dashing);
			}
		}

		void Event_StartTeamSwap()
		{
			if(IsDashing)
			{
				// The exit animation plays on the outgoing character; a dash still in progress
				// replays the entry animation on the one selected next.
				Team.Instance.CurrentCharacter.AnimationController.TriggerExitDashing();
			}
		}

		void Event_TeamSwapCharacterSelected()
		{
			if(IsDashing)
			{
				Team.Instance.CurrentCharacter.AnimationController.TriggerEnterDashing();
			}
		}
	}
}

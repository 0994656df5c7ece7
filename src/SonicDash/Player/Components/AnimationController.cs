/*
 * Turns gameplay events for one character into Unity Animator parameters (bools, floats and
 * triggers) addressed by name hashes computed once per instance. Initialise spawns any prefab
 * animators once under the character, chooses tuning parameters from an override component or the
 * shared defaults, and calls Reset. Update does nothing until Initialise has set Enabled and the
 * character; from then on it drives lean direction, track type and speed from the character's
 * track runner each frame. Every write goes through SetFloat, SetBool or SetTrigger, which apply
 * it to every non-null animator in the list.
 */
using UnityEngine;
using System.Collections.Generic;
using SonicDash.Cameras;

namespace SonicDash.Player.Components
{
	[System.Serializable]
	public class AnimationController
	{
		/// <summary>
		/// Cached so SetTrackType writes the animator's track bools only when the surface changes.
		/// </summary>
		private enum TrackType
		{
			Main,
			Rails,
			Enerbeam
		}
		/// <summary>
		/// Defaults to Main, so a first Update on the main track writes no track bools and the
		/// animators keep their own defaults for them.
		/// </summary>
		TrackType m_currentTrackType;

		Character					m_character;
		AnimationControllerParameters 	m_parameters; 
		
		/// <summary>
		/// Last level sent; it starts at 0, so a first UpgradableAbilityLevel(0) writes nothing.
		/// </summary>
		float				m_abilityLevel;

		/// <summary>
		/// Every parameter write goes to each entry here, skipping nulls; spawned prefab animators
		/// are appended to the serialized ones.
		/// </summary>
		[SerializeField] private List<Animator>	m_animator;
		[SerializeField] private Animator[]			m_prefabAnimatorsToSpawn;
		/// <summary>
		/// Keeps a second Initialise call from spawning and appending duplicate animators.
		/// </summary>
		private bool				m_prefabAnimatorsSpawned;

		/// <summary>
		/// Each name must match an animator controller parameter exactly; a mismatch is silently
		/// ignored because Initialise turns logWarnings off.
		/// </summary>
		int m_reset 			= Animator.StringToHash( "On_Reset" );
		int m_jumpHash 			= Animator.StringToHash( "Enable_Jump" );
		int m_speedHash 		= Animator.StringToHash( "Speed_Value" );
		int m_rollHash 			= Animator.StringToHash( "Enable_Roll" );
		int m_rollTriggerHash 	= Animator.StringToHash( "On_Roll" );
		int m_rollPFXHash 		= Animator.StringToHash( "On_Roll_PFX" );
		int m_rollStartHash 	= Animator.StringToHash( "On_RollStart_PFX" );
		int m_directionHash 	= Animator.StringToHash( "Direction_Value" );
		int m_landHash 			= Animator.StringToHash( "On_Land" );
		int m_slamHash 			= Animator.StringToHash( "On_Slam" );
		int m_slamEndHash 		= Animator.StringToHash( "On_SlamEnd" );
		int m_deathRebound 		= Animator.StringToHash( "On_Death_Rebound" );
		int m_deathFinish 		= Animator.StringToHash( "On_Death" );
		int m_onRevive 			= Animator.StringToHash( "On_Revive" );
		int m_deathTrip 		= Animator.StringToHash( "On_Death_Trip" );
		int m_railGlide			= Animator.StringToHash( "Enable_Grind" );
		int m_celebrate			= Animator.StringToHash( "On_Celebrate" );
		int m_falling 			= Animator.StringToHash( "Falling_Value" );
		int m_onGoingToRails 	= Animator.StringToHash( "On_GoingToRails" );
		int m_railsHop 			= Animator.StringToHash( "On_Rail_Hop" );
		int m_smashMode 		= Animator.StringToHash( "On_Dash_Kill" );
		int m_rewind			= Animator.StringToHash( "Rewind" );
		int m_railJump 			= Animator.StringToHash( "Enable_Rail_Jump" );
		int m_stumble 			= Animator.StringToHash( "On_Stumble" );
		int m_enableTrack		= Animator.StringToHash( "EnableTrack" );
		int m_enableRails		= Animator.StringToHash( "EnableRails" );
		int m_enableBeam		= Animator.StringToHash( "EnableBeam" );
		int m_springJump		= Animator.StringToHash( "Spring_Jump_Value" );
		int m_springToGround	= Animator.StringToHash( "Enable_Spring_To_Ground" );
		int m_onRunIntoGap 		= Animator.StringToHash( "On_Run_Into_Gap" );
		int m_intro 			= Animator.StringToHash( "On_Intro" );
		int m_introShort 		= Animator.StringToHash( "On_Intro_Short" );
		int m_enterDashing 		= Animator.StringToHash( "On_EnterDashing" );
		int m_exitDashing 		= Animator.StringToHash( "On_ExitDashing" );
		int m_dashing 			= Animator.StringToHash( "Enable_Dashing" );
		int m_dashingEnding 	= Animator.StringToHash( "Enable_DashingEnding" );
		int m_protectedCombo 	= Animator.StringToHash( "On_Protected_Combo" );
		int m_transitionRun 	= Animator.StringToHash( "Enable_Transition_Run" );
		int m_killMotoBug 		= Animator.StringToHash( "On_Kill_MotoBug" );
		int m_killCrab	 		= Animator.StringToHash( "On_Kill_Crab" );
		int m_killBee	 		= Animator.StringToHash( "On_Kill_Bee" );
		int m_killBeeAttack			= Animator.StringToHash( "On_Kill_BeeAttack" );
		int m_killMine				= Animator.StringToHash( "On_Kill_Mine" );
		int m_onEnableEnerbeam		= Animator.StringToHash( "On_Enable_Enerbeam" );
		int m_onDisableEnerbeam		= Animator.StringToHash( "On_Disable_Enerbeam" );
		int m_enerbeamDirection		= Animator.StringToHash( "Enerbeam_Direction_Value" );
		int m_onRingCollect			= Animator.StringToHash( "On_Ring_Collect" );
		int m_onOrbCollect			= Animator.StringToHash( "On_Orb_Collect" );
		int m_onMagnetCollect 		= Animator.StringToHash( "On_Magnet_Collect" );
		int m_onMagnetExpire 		= Animator.StringToHash( "On_Magnet_Expire" );
		int m_onShieldCollect 		= Animator.StringToHash( "On_Shield_Collect" );
		int m_onShieldExpire 		= Animator.StringToHash( "On_Shield_Expire" );
		int m_onSmashCollect 		= Animator.StringToHash( "On_Smash_Collect" );
		int m_onSmashExpire 		= Animator.StringToHash( "On_Smash_Expire" );
		int m_onScoreDoublerCollect	= Animator.StringToHash( "On_ScoreDoubler_Collect" );
		int m_onScoreDoublerExpire	= Animator.StringToHash( "On_ScoreDoubler_Expire" );
		int m_onLargeRingsCollect	= Animator.StringToHash( "On_Large_Rings_Collect" );
		int m_onSmallRingsCollect	= Animator.StringToHash( "On_Small_Rings_Collect" );
		int m_onRSRCollect			= Animator.StringToHash( "On_RSR_Collect" );
		int m_onHooped				= Animator.StringToHash( "On_Hooped" );
		int m_onForceTailsRevive		= Animator.StringToHash( "On_Force_Tails_Revive" );
		int m_onBonusAbility1Unlocked	= Animator.StringToHash( "On_Bonus_Ability_1_Unlocked" );
		int m_onBonusAbility2Unlocked	= Animator.StringToHash( "On_Bonus_Ability_2_Unlocked" );
		int m_upgradableAbilityLevel	= Animator.StringToHash( "Upgradable_Ability_Level" );
		int m_onBankRings				= Animator.StringToHash( "On_Bank_Rings" );
		int m_amountBankRings			= Animator.StringToHash( "Amount_Bank_Rings" );
		int m_passedMotoBug				= Animator.StringToHash( "On_PassedMotoBug" );
		int m_onEnterTunnel				= Animator.StringToHash( "On_EnterTunnel" );
		int m_onExitTunnel				= Animator.StringToHash( "On_ExitTunnel" );
		int m_tailsReviveAbilityTrigger	= Animator.StringToHash( "On_Tails_Ability" );
		
		/// <summary>
		/// Gates only Update; the event methods below still write to the animators when this is
		/// false.
		/// </summary>
		public bool Enabled { get; set; }

		/// <summary>
		/// Reads m_parameters, so both durations are only valid after Initialise.
		/// </summary>
		public float ReviveFromGapAnimDuration
		{
			get{ return m_parameters.m_reviveFromGapAnimationLength; }
		}
		public float ReviveFromGroundAnimDuration
		{
			get{ return m_parameters.m_reviveFromGroundAnimationLength; }
		}

		public void Initialise( Character character )
		{
			if ( m_prefabAnimatorsSpawned == false )
			{
				if ( m_prefabAnimatorsToSpawn != null )
				{
					for( int i=0; i<m_prefabAnimatorsToSpawn.Length; i++ )
					{
						Animator animator = 
							GameObject.Instantiate( m_prefabAnimatorsToSpawn[i] );
						// Parented to the character, then given a zero local position and rotation
						// so the spawned rig sits on the character's origin.
						animator.transform.parent = character.transform;
						animator.transform.localPosition = Vector3.zero;
						animator.transform.localRotation = Quaternion.identity;
						m_animator.Add(animator);
					}
				}
				m_prefabAnimatorsSpawned = true;
			}
			
			// GetComponentInChildren also searches the character's own GameObject; only the first
			// override found is used.
			AnimationControllerParametersOverride paramWrapper = character.GetComponentInChildren<AnimationControllerParametersOverride>();
			m_parameters = ( null == paramWrapper ) ? MonoSingleton<CharacterDefaultParameters>.Instance.m_animationControllerParameters : paramWrapper.m_animationParameters;

			m_character = character;
			Enabled = true;

			// Runs after spawning so the new animators also get warnings turned off.
			for( int i=0; i<m_animator.Count; i++ )
			{
				if( m_animator[i] != null )
				{
					m_animator[i].logWarnings = false;
				}
			}

			// Puts all animators into the neutral state Reset defines before the first Update.
			Reset();
		}
		
		public void Update()
		{
			if ( Enabled == false )
			{
				return ;
			}

			if ( null == m_character || m_character.TrackRunner == null )
			{
				return ;
			}

			// Lean is applied only while changing lanes off rails and with a curve assigned; every
			// other case sends a direction of 0.
			if( m_character.isOnRails() == false && m_character.TrackRunner.ChangingLanes && m_parameters.m_leanCurve != null )
			{
				float progress = m_character.TrackRunner.ChangingLaneProgress;
				float direction = m_parameters.m_leanCurve.Evaluate( progress );
				// The curve's value is used as is for a right move and negated for a left one: if
				// the curve gives 0.8 at progress 0.5, a left move sends -0.8.
				if( m_character.TrackRunner.ChangingLanesDirection == Common.MoveDirection.Left )
				{
					direction = -direction;
				}
				
				SetDirection( direction);

			}
			else
			{
				SetDirection( 0 );
			}

			// Enerbeam is tested before rails, so a character that reports both is treated as on
			// the enerbeam.
			if( m_character.isOnEnerbeam() )
			{
				SetTrackType(TrackType.Enerbeam);
			}
			else if( m_character.isOnRails() ) 
			{
				SetTrackType(TrackType.Rails);
			}
			else
			{
				SetTrackType(TrackType.Main);
			}
			
			float speedProgress = m_character.TrackRunner.CurrentSpeed;

			// eulerAngles.x is in 0 to 360 degrees, so a pitch of -10 reads as 350 and the curve
			// must cover that range. For example, speed 20 and a multiplier of 1.1 at that pitch
			// send 22.
			float angularPitch = m_character.TrackRunner.Orientation.eulerAngles.x;
			speedProgress *= m_parameters.m_gradientAnimationMultiplier.Evaluate( angularPitch );

			SetSpeedProgress( speedProgress );
		}

		void SetTrackType( TrackType trackType )
		{
			// All three bools are written together, so exactly one is true after any change.
			if( m_currentTrackType != trackType )
			{
				SetBool( m_enableBeam, 	trackType == TrackType.Enerbeam);
				SetBool( m_enableRails, trackType == TrackType.Rails );
				SetBool( m_enableTrack, trackType == TrackType.Main );

				m_currentTrackType = trackType;
			}
		}
		
		/// <summary>
		/// Clears jump, roll, dashing, rail, transition and rewind bools and the enerbeam state and
		/// sets direction to 0. Through TriggerExitDashing and ExitTunnel it also fires those two
		/// triggers. Power-up bools, bonus unlock bools and the track bools are left unchanged.
		/// </summary>
		public void Reset()
		{
			SetDirection( 0.0f );
			ExitJump();
			ExitRoll();
			TriggerExitDashing();
			ExitRailGlide();
			ExitRailJump();		
			LeaveEnerbeam();
			DisableTransitionRun();
			ExitRewind();
			ExitTunnel();

			// Beyond the animators, this also turns off clouds through the lighting manager
			// singleton each time Reset runs.
			LightingManager.Instance.SetCloudsActive(false);
			SetTrigger( m_reset );
		}
		
		public void TriggerLanding()	
		{
			// Landing always clears the jump bool as well as firing the land trigger.
			ExitJump();
			SetTrigger( m_landHash );	
		}
		
		public void TriggerRailsHop()
		{
			SetTrigger( m_railsHop );
		}
		
		public void TriggerSlam()
		{
			SetTrigger( m_slamHash );	
		}
		
		public void TriggerSlamEnd()
		{
			SetTrigger( m_slamEndHash );		
		}
		
		public void TriggerSmashModeKill()
		{
			SetTrigger( m_smashMode );	
		}
	
		public void TriggerKillMotoBug()
		{
			SetTrigger( m_killMotoBug );	
		}

		public void TriggerKillCrab()
		{
			SetTrigger( m_killCrab );	
		}

		public void TriggerKillBee()
		{
			SetTrigger( m_killBee );	
		}

		public void TriggerKillBeeAttack()
		{
			SetTrigger( m_killBeeAttack );	
		}

		public void TriggerKillMine()
		{
			SetTrigger( m_killMine );	
			// The only kill here that also shakes the camera.
			CameraWobble.WobbleCamera( 5.0f );
		}
		
		public void EnterRoll()
		{
			// One call sets the roll bool and fires three triggers; the PFX trigger can also be
			// fired alone through TriggerRollPFX.
			SetBool( m_rollHash, true );	
			SetTrigger( m_rollTriggerHash );
			SetTrigger( m_rollStartHash );
			SetTrigger( m_rollPFXHash );
		}
		
		public void ExitRoll()
		{
			SetBool( m_rollHash, false );
		}

		public void TriggerRollPFX()
		{
			SetTrigger( m_rollPFXHash );
		}
		
		public void EnterJump()
		{
			SetBool( m_jumpHash, true );
		}
		
		public void ExitJump()
		{
			SetBool( m_jumpHash, false );
		}
		
		public void EnterRailJump()
		{
			SetBool( m_railJump,true );
		}
		
		public void ExitRailJump()
		{
			SetBool( m_railJump, false );
		}

		public void EnterRailGlide()
		{
			SetBool( m_railGlide,true );
		}
		
		public void ExitRailGlide()
		{
			SetBool( m_railGlide, false );
		}
		
		public void TriggerReboundDeath()	
		{
			SetTrigger( m_deathRebound );	
		}
		
		public void TriggerTripDeath()
		{
			SetTrigger( m_deathTrip );	
		}
		
		public void TriggerDeathFinish()
		{
			SetTrigger( m_deathFinish );	
		}
		
		public void TriggerCelebration()
		{
			SetTrigger( m_celebrate );		
		}
		
		public void TriggerStumble()
		{
			SetTrigger( m_stumble );		
		}

		public void SetSpringToGround( bool springToGorund )
		{
			SetBool( m_springToGround, springToGorund );		
		}
		
		public void SetSpeedProgress( float speedProgress )
		{
			SetFloat( m_speedHash, speedProgress );	
		}
		
		public void SetFall( float fallProgress )
		{
			SetFloat( m_falling,fallProgress );
		}
		
		private void SetDirection( float dir )
		{
			SetFloat( m_directionHash, dir );
		}
		
		public void EnterRewind()
		{
			SetBool( m_rewind, true );
		}
		
		public void ExitRewind()
		{
			SetBool( m_rewind, false );
		}
		
		public void TriggerEnterDashing()
		{			
			// The trigger and the bool are paired; EndingDashing's bool stays set until
			// TriggerExitDashing clears it.
			SetTrigger( m_enterDashing );
			SetBool( m_dashing, true );	
		}
		
		public void TriggerExitDashing()
		{
			SetTrigger( m_exitDashing );
			SetBool( m_dashing, false );
			SetBool( m_dashingEnding, false );				
		}
		
		public void EndingDashing()
		{
			SetBool( m_dashingEnding, true)	;
		}
		
		public void ProtectedCombo()
		{
			SetTrigger( m_protectedCombo );	
		}
		
		public void SetSpringJumpValue( float value )
		{
			SetFloat( m_springJump, value );	
		}
		
		public void TriggerIntro( bool shortVersion )
		{
			// The flag picks one of two intro triggers; only one fires per call.
			SetTrigger( shortVersion ? m_introShort : m_intro );
		}
		
		public void TriggerFallIntoGap()
		{
			SetTrigger( m_onRunIntoGap );	
		}
		
		public void EnableTransitionRun()
		{
			SetBool( m_transitionRun, true );			
		}
		
		public void DisableTransitionRun()
		{
			SetBool( m_transitionRun, false );				
		}
		
		
		public void JumpOnEnerbeam()
		{
			// The enable and disable bools are always set opposite each other, and the direction
			// restarts at 0 on entering and leaving.
			SetBool( m_onEnableEnerbeam, true );
			SetBool( m_onDisableEnerbeam, false );
			SetFloat( m_enerbeamDirection, 0f );
		}
		
		public void SetEnerbeamDirection( float direction )
		{
			SetFloat( m_enerbeamDirection, direction );			
		}
		
		public void LeaveEnerbeam()
		{
			SetBool( m_onEnableEnerbeam, false );
			SetBool( m_onDisableEnerbeam, true );
			SetFloat( m_enerbeamDirection, 0f );			
		}
	
		/// <summary>
		/// Each power-up's collect and expire bools are kept opposite; both persist until the next
		/// call for that power-up, because Reset does not touch them.
		/// </summary>
		public void MagnetCollect()
		{
			SetBool( m_onMagnetCollect, true );			
			SetBool( m_onMagnetExpire, false );
		}
		
		public void MagnetExpire()
		{
			SetBool( m_onMagnetCollect, false );			
			SetBool( m_onMagnetExpire, true );
		}

		public void ShieldCollect()
		{
			SetBool( m_onShieldCollect,true );			
			SetBool( m_onShieldExpire, false );
		}
		
		public void ShieldExpire()
		{
			SetBool( m_onShieldCollect, false	);			
			SetBool( m_onShieldExpire, true	);
		}

		public void SmashCollect()
		{
			SetBool( m_onSmashCollect, true );
			SetBool( m_onSmashExpire, false );
		}
		
		public void SmashExpire()
		{
			SetBool( m_onSmashCollect, false );
			SetBool( m_onSmashExpire, true );
		}
		
		public void ScoreDoublerCollect()
		{
			SetBool( m_onScoreDoublerCollect, true );			
			SetBool( m_onScoreDoublerExpire, false );
		}
		
		public void ScoreDoublerExpire()
		{
			SetBool( m_onScoreDoublerCollect, false	);			
			SetBool( m_onScoreDoublerExpire, true	);
		}
		
		public void RingCollected()
		{
			SetTrigger( m_onRingCollect );
		}
		
		public void OrbCollected()
		{
			SetTrigger( m_onOrbCollect );	
		}
		
		public void LargeRingsCollect()
		{
			SetTrigger( m_onLargeRingsCollect );		
		}
		
		public void SmallRingsCollect()
		{
			SetTrigger( m_onSmallRingsCollect );	
		}
		
		public void RSRCollect()
		{
			SetTrigger( m_onRSRCollect );	
		}
		
		public void BankRings( int ringsBanking )
		{
			// The amount is written as a float before the trigger, so 250 rings arrive as 250.0
			// alongside the trigger.
			SetFloat( m_amountBankRings, ringsBanking );	
			SetTrigger( m_onBankRings );	
		}
		
		/// <summary>
		/// The bonus unlock bools are only ever set true; nothing in this class clears them.
		/// </summary>
		public void OnBonusAbility1Unlocked()
		{
			SetBool( m_onBonusAbility1Unlocked, true );
		}
		
		public void OnBonusAbility2Unlocked()
		{
			SetBool( m_onBonusAbility2Unlocked, true );			
		}
		
		public void UpgradableAbilityLevel(float f)
		{
			// Skips the write when the level is unchanged, so repeated calls with the same value
			// cost nothing.
			if( f != m_abilityLevel )
			{
				SetFloat( m_upgradableAbilityLevel, f );
				m_abilityLevel = f; 
			}
		}
		
		public void Hooped()
		{
			SetTrigger( m_onHooped );	
		}
		
		public void Revive()
		{
			SetTrigger( m_onRevive );
		}
		
		public void GoingToRails()
		{
			SetTrigger( m_onGoingToRails );
		}
		
		public void PassedMotoBug()
		{
			SetTrigger( m_passedMotoBug );	
		}
		
		public void EnterTunnel()
		{
			SetTrigger( m_onEnterTunnel );	
		}
		
		public void ExitTunnel()
		{
			SetTrigger( m_onExitTunnel );		
		}
		
		public void SetTailsReviveTrigger()
		{
			SetTrigger( m_tailsReviveAbilityTrigger );		
		}
		
		public void TriggerForceTailsRevive()
		{
			SetTrigger( m_onForceTailsRevive );	
		}

		/// <summary>
		/// Unity's null test also treats destroyed animators as null, so entries destroyed after
		/// Initialise are skipped instead of written to.
		/// </summary>
		private void SetFloat( int hash, float val )
		{
			for( int i = 0; i < m_animator.Count; i++ )
			{
				if( m_animator[i] != null )
				{
					m_animator[i].SetFloat( hash, val );
				}
			}
		}
		
		private void SetBool( int hash, bool val )
		{
			for( int i = 0; i < m_animator.Count; i++ )
			{
				if( m_animator[i] != null )
				{
					m_animator[i].SetBool( hash, val);
				}
			}
		}
		
		private void SetTrigger(int hash)
		{
			for( int i = 0; i < m_animator.Count; i++ )
			{
				if( m_animator[i] != null )
				{
					m_animator[i].SetTrigger( hash);
				}
			}
		}
	}
}

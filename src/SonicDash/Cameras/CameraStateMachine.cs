/*
 * Chooses which camera proxy the shared CameraController shows, using a state machine over
 * CameraStates whose per-state handlers are the Enter_, Update_ and Exit_ methods below. Each
 * entry picks the first proxy in its list that supports the current character type, and passes it
 * with the first CameraTransition on that proxy that accepts the previous state. The following and
 * spring-jump states also set a secondary proxy's blend weight every frame: toward the roll-under
 * camera while rolling near an obstacle, and along a curve during spring jumps. The machine starts
 * Off, which disables the camera, and returns to Off when running ends.
 */
using System.Collections.Generic;
using UnityEngine;
using SonicDash.Utils;
using Interfaces;
using SonicDash.Track;
using SonicDash.Player;

namespace SonicDash.Cameras
{
	public class CameraStateMachine : MonoBehaviour
	{
		[SerializeField]
		private List<CameraProxy> m_followCameras;

		[SerializeField]
		private List<CameraProxy> m_highRailsFollowCameras;

		[SerializeField]
		private List<CameraProxy> m_followUnderObstaclesCameras;

		[SerializeField]
		private AnimationCurve m_followUnderLerpCurve;

		[SerializeField]
		private CameraProxy m_teamSwapCamera;

		[SerializeField]
		private List<CameraProxy> m_dashCameras;

		[SerializeField]
		private CameraProxy m_enerBeamCamera;

		[SerializeField]
		private CameraProxy m_springJumpCamera;

		[SerializeField]
		private AnimationCurve m_springJumpCameraWeightCurve;

		private StateMachine<CameraStates> m_statemachine;

		/// <summary>
		/// Makes the CameraTransitionComplete event fire once per team-swap entry; it is cleared on
		/// entry to the following, high-rails and team-swap states.
		/// </summary>
		private bool m_eventTrggered = false;

		/// <summary>
		/// Proxy passed in by SetIntroCutsceneState and used on entry to the intro state.
		/// </summary>
		private CameraProxy m_externalProxy;

		/// <summary>
		/// Plays m_springJumpCameraWeightCurve; it is reset on each spring-jump entry and read
		/// every frame as the secondary weight.
		/// </summary>
		private CurveRunner m_springJumpCameraWeightPattern;

		/// <summary>
		/// Payload of the CameraTransitionComplete event; only ToTeamSwap is sent by this class.
		/// </summary>
		public enum Transitions
		{
			None = 0,
			ToTeamSwap,
			FromTeamSwap
		}

		public static CameraStateMachine Instance { get; private set; }


		/// <summary>
		/// Parcocks saving the closest roll under position because obstacles are then killed, despawned etc before we get a chance
		/// to use them for position calculations, because the camera lags behind the character so much.
		/// </summary>
		private Vector3 m_closestRollUnderObstaclePosition = Vector3.zero;

		public void Awake()
		{
			m_statemachine = new StateMachine<CameraStates>(this);

			// Set in Awake, so other objects can reach Instance from their own Start.
			Instance = this;

			HLEventDispatch.RegisterInterest("EndRunning", this);
			m_springJumpCameraWeightPattern = new CurveRunner(m_springJumpCameraWeightCurve);
		}

		public void Start()
		{
			m_statemachine.SetState(CameraStates.Off);
		}

		void Event_EndRunning(PlayerStateWriter writer, string reason)
		{
			m_statemachine.SetState(CameraStates.Off);
		}

		public void Update()
		{
			m_statemachine.UpdateStateChanges();
			m_statemachine.Update();
		}

		public void SetState(CameraStates state)
		{
			m_statemachine.SetState(state);
		}
        
		public bool IsInState(CameraStates state)
		{
			if (m_statemachine.getState() == state)
			{
				return true;
			}

			return false;
		}

		void Enter_Off()
		{
			CameraController.Instance.CameraEnabled = false;
		}

		void Exit_Off()
		{
			CameraController.Instance.CameraEnabled = true;
		}

		/// <summary>
		/// The proxy must be stored before SetState, because Enter_IntroCutscene reads it.
		/// </summary>
		public void SetIntroCutsceneState(CameraProxy proxy)
		{
			m_externalProxy = proxy;
			m_statemachine.SetState(CameraStates.IntroCutscene);
		}

		void Enter_IntroCutscene()
		{
			// Transition to the intro cutscene and add a simple (?) transition in.
			if (m_externalProxy != null)
			{
				CameraTransition transitionData = ExtractValidTransitionData(m_externalProxy.gameObject);
				if (transitionData != null)
				{
					CameraController.Instance.setProxy(m_externalProxy, transitionData);
				}
				else
				{
					CameraController.Instance.setProxy(m_externalProxy);
				}
			}
		}

		void Exit_IntroCutscene()
		{

		}

		void Enter_Following()
		{
			CameraProxy camProxy = GetValidFollowCamera();
			if (camProxy != null)
			{
				CameraTransition transitionData = ExtractValidTransitionData(camProxy.gameObject);
				if (transitionData != null)
				{	
					CameraController.Instance.setProxy(camProxy, transitionData);
				}
				else
				{
					CameraController.Instance.setProxy(camProxy);
				}

				// The roll-under camera starts at weight 0, and Update_Following raises it near
				// obstacles.
				CameraProxy underCameraProxy = GetValidFollowUnderCamera();
				CameraController.Instance.setSecondaryProxy(underCameraProxy, 0.0f);
			}

			m_eventTrggered = false;
		}

		void Update_Following()
		{
			Player.Character character = Player.Team.Instance.CurrentCharacter;

			// Crouching under item descending behaviour
			if (m_followUnderLerpCurve != null)
			{	
				TrackRunner runner = character.TrackRunner;

				GameObject closestObstacleToTransitionToRolledUnder = null;
				float closestDistance = float.MaxValue;

				// The time of the curve's last key bounds both the search distance and when a
				// remembered obstacle is dropped, so the curve needs at least one key.
				float maxDistanceFromTransition = m_followUnderLerpCurve.keys[m_followUnderLerpCurve.length - 1].time;

				if (character.MainTrackMovementController.IsRolling)
				{
					BitFlags32 flags = new BitFlags32();

					// Only hazards and ground decorations count as obstacles to roll under.
					flags.setIndex((int)TrackObstacle.ObstacleType.Hazard, true);
					flags.setIndex((int)TrackObstacle.ObstacleType.GroundDecoration, true);

					Vector3 forward = character.transform.forward;
					float distanceToNearestObstacle = float.MaxValue;

					// Searches a 90 degree arc ahead in the current lane, out to the curve's
					// range.
					TrackObstacle obstacle = runner.GetCurrentTrack().GetNearestObstacleInArc(
						runner.GetCurrentSegment(),
						character.transform.position,
						forward,
						90.0f,
						maxDistanceFromTransition,
						runner.GetCurrentLane(),
						flags,
						out distanceToNearestObstacle);

					if (obstacle != null)
					{
						// The distance is measured again, horizontally, from the main proxy
						// instead of the character, so the blend tracks the lagging camera.
						Vector3 delta = CameraController.Instance.MainProxy.transform.position - obstacle.transform.position;
						delta.y = 0.0f;
						distanceToNearestObstacle = delta.magnitude;
					}

					if (obstacle != null)
					{
						closestObstacleToTransitionToRolledUnder = obstacle.gameObject;
						closestDistance = distanceToNearestObstacle; 
					}
				}

				if (closestObstacleToTransitionToRolledUnder != null)
				{
					m_closestRollUnderObstaclePosition = closestObstacleToTransitionToRolledUnder.transform.position;
				}
				// If we have lost the obstacle (destroyed or similar) then calculate the delta from the end target point (when the proper
				// obstacle overhead is out of the lerp distance range) to zero.
				else if (m_closestRollUnderObstaclePosition != Vector3.zero)
				{
					// Horizontal distance from the remembered obstacle to the tracker.
					Vector3 delta = m_closestRollUnderObstaclePosition - runner.Position;
					delta.y = 0.0f;
					closestDistance = delta.magnitude;
				}

				// Beyond the curve's range the remembered obstacle is forgotten, so later frames
				// fall back to the far end of the curve.
				if (closestDistance >= maxDistanceFromTransition)
				{
					m_closestRollUnderObstaclePosition = Vector3.zero;
				}

				// The weight is one minus the curve value, clamped to 0..1; for example, a curve
				// value of 0.25 gives the under camera a weight of 0.75.
				float lerpWeight = 1.0f - m_followUnderLerpCurve.Evaluate(closestDistance);
				lerpWeight = Mathf.Clamp01(lerpWeight);

				float temp = 0.0f;
				CameraController.Instance.setSecondaryProxyWeight(Mathf.SmoothDamp(CameraController.Instance.getSecondaryProxyWeight(), lerpWeight, ref temp, 0.05f));
			}

			// Rails tracks switch to the high-rails state, and Update_FollowingOnHighRails
			// switches back on any other track.
			if (character.TrackRunner.TrackType == Track.Track.Type.Rails)
			{
				SetState(CameraStates.FollowingOnHighRails);
			}

		}

		void Enter_FollowingOnHighRails()
		{
			CameraProxy camProxy = GetValidHighRailsFollowCamera();
			if (camProxy != null)
			{
				CameraTransition transitionData = ExtractValidTransitionData(camProxy.gameObject);
				if (transitionData != null)
				{	
					CameraController.Instance.setProxy(camProxy, transitionData);
				}
				else
				{
					CameraController.Instance.setProxy(camProxy);
				}
			}

			m_eventTrggered = false;
		}

		void Update_FollowingOnHighRails()
		{
			Player.Character character = Player.Team.Instance.CurrentCharacter;

			if (character.TrackRunner.TrackType != Track.Track.Type.Rails)
			{
				SetState(CameraStates.Following);
			}
		}

		void Enter_TeamSwapping()
		{
			
			// Requires m_teamSwapCamera to be assigned, since it is used directly.
			CameraTransition transitionData = ExtractValidTransitionData(m_teamSwapCamera.gameObject);
			if (transitionData != null)
			{
				CameraController.Instance.setProxy(m_teamSwapCamera, transitionData);
			}
			else
			{
				CameraController.Instance.setProxy(m_teamSwapCamera);
			}

			m_eventTrggered = false;
		}

		void Update_TeamSwapping()
		{
			if (!m_eventTrggered)
			{
				// Fires once the controller reports that the blend into the team-swap camera has
				// finished.
				if (!CameraController.Instance.isCameraTransitioning())
				{
					HLEventDispatch.GenerateEvent("CameraTransitionComplete", Transitions.ToTeamSwap);
					m_eventTrggered = true;
				}
			}
		}

		void Enter_EnerBeamFollowing()
		{
			CameraTransition transitionData = ExtractValidTransitionData(m_enerBeamCamera.gameObject);
			CameraController.Instance.setProxy(m_enerBeamCamera, transitionData);
		}

		void Enter_Dashing()
		{
			CameraProxy camProxy = GetValidCameraFromList(ref m_dashCameras);
			if (camProxy != null)
			{
				CameraTransition transitionData = ExtractValidTransitionData(camProxy.gameObject);
				if (transitionData != null)
				{
					CameraController.Instance.setProxy(camProxy, transitionData);
				}
				else
				{
					CameraController.Instance.setProxy(camProxy);
				}
			}
		}

		void Exit_Dashing()
		{

		}	

		void Enter_SpringJumping()
		{
			CameraProxy camProxy = GetValidFollowCamera();
			if (camProxy != null)
			{
				CameraTransition transitionData = ExtractValidTransitionData(camProxy.gameObject);
				if (transitionData != null)
				{	
					CameraController.Instance.setProxy(camProxy, transitionData);
				}
				else
				{
					CameraController.Instance.setProxy(camProxy);
				}

				if (m_springJumpCamera != null)
				{
					// The spring-jump camera starts at weight 0 and the curve runner restarts, so
					// every jump replays the whole curve.
					CameraController.Instance.setSecondaryProxy(m_springJumpCamera, 0.0f);
					m_springJumpCameraWeightPattern.Reset();
				}
			}
		}

		void Update_SpringJumping()
		{
			m_springJumpCameraWeightPattern.Update();

			CameraController.Instance.setSecondaryProxyWeight(m_springJumpCameraWeightPattern.Evaluate());

			// When the curve ends, going back to Following runs its entry again, which puts the
			// roll-under camera back as the secondary proxy.
			if (m_springJumpCameraWeightPattern.Finished)
			{
                SetState(CameraStates.Following);
            }
		}

		void Exit_SpringJumping()
		{
		}

		void Update_EnerBeamFollowing()
		{

		}

		private CameraProxy GetValidFollowCamera()
		{
			CameraProxy result = GetValidCameraFromList(ref m_followCameras);

			return result;
		}

		private CameraProxy GetValidHighRailsFollowCamera()
		{
			CameraProxy result = GetValidCameraFromList(ref m_highRailsFollowCameras);

			return result;
		}

		private CameraProxy GetValidFollowUnderCamera()
		{
			CameraProxy result = GetValidCameraFromList(ref m_followUnderObstaclesCameras);

			return result;
		}

		/// <summary>
		/// Returns the first proxy whose isCharacterSupported accepts the current character type,
		/// or null; list order sets priority.
		/// </summary>
		private static CameraProxy GetValidCameraFromList(ref List<CameraProxy> cameras)
		{
			for (int i = 0; i < cameras.Count; i++)
			{
				if (cameras[i].isCharacterSupported(Team.Instance.CurrentCharacterType))
				{
					return cameras[i];
				}
			}

			return null;
		}
			
		/// <summary>
		/// Returns the first CameraTransition on the proxy's object that accepts the previous
		/// state, or null so callers fall back to setProxy without one. It reads the previous
		/// state, so it belongs in an Enter_ handler.
		/// </summary>
		CameraTransition ExtractValidTransitionData(GameObject gameObject)
		{
			CameraTransition[] transitions = gameObject.GetComponents<CameraTransition>();

			for (int i = 0; i < transitions.Length; i++)
			{
				if (transitions[i].IsValidForTransitionFrom(m_statemachine.getPreviousState()))
				{	
					return transitions[i];
				}
			}


			return null;
		}
	}
}

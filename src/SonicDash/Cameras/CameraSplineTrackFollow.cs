/*
 * Moves and turns a camera each frame to trail the team's current character. It picks a follow
 * point on or near the character, places the camera at a fixed offset behind that point turned
 * only by the character's yaw, damps the position per axis in the character's local space, and
 * then damps its angles toward a look-ahead point. A small lock state decides whether the follow
 * height comes from the track runner's tracker or from the character, and decaying Y offsets hide
 * the jump whenever that source switches. Update must call CalculateTrackerLockAndOffset before
 * CalculateFollowPosition, because the latter reads the lock flag and offset the former has just
 * set. Reset and team-swap events re-base the remembered tracker and character positions, so the
 * next frame's deltas are measured from the moved positions.
 */
using System;
using UnityEngine;
using SonicDash.Utils;

namespace SonicDash.Cameras
{
	public class CameraSplineTrackFollow : MonoBehaviour
	{
		/// <summary>
		/// Length of the camera offset; it scales the rotated unit vector in
		/// CalculateCameraOffsetFromFollowPosition.
		/// </summary>
		[SerializeField]
		float m_distanceFromTarget = 10.0f;

		/// <summary>
		/// Smooth time for the local X axis, which is the lane-change axis, passed to the per-axis
		/// position damping.
		/// </summary>
		[SerializeField]
		float m_laneChangeSmoothing = 0.2f;

		/// <summary>
		/// Yaw in degrees about world up for the behind-the-target direction, applied before the
		/// character's own yaw is added.
		/// </summary>
		[SerializeField]
		float m_latitudinalRotationAngle;

		/// <summary>
		/// Tilt in degrees about world right for the behind-the-target direction; it is applied to
		/// forward first, before the yaw above.
		/// </summary>
		[SerializeField]
		float m_longditudinalRotationAngle;

		/// <summary>
		/// Look-at offset from the follow point, turned by the character's yaw only, so slopes and
		/// roll do not swing it.
		/// </summary>
		[SerializeField]
		Vector3 m_lookAheadOffset = Vector3.zero;

		[SerializeField, Tooltip("x value for pitch smoothing, y value for yaw smoothing, z value for roll smoothing")]
		Vector3 m_rotationSmoothing = Vector3.zero;

		/// <summary>
		/// Y smooth time used whenever the target's world height is below the camera's current
		/// height.
		/// </summary>
		[SerializeField]
		float m_yAxisFallingSmoothing;

		/// <summary>
		/// Maps how far the tracker moved vertically in the last frame to a Y smooth time when
		/// rising normally.
		/// </summary>
		[SerializeField]
		AnimationCurve m_yAxisAscendingSmoothing;
	    
		[SerializeField,  Range(0.0f, 1.0f), Tooltip("How much of the camera roll is applied to the camera. The roll is taken from the follow target.")]
		float m_rollMultiplier;

		/// <summary>
		/// Fraction, from 0 to 1, of the sideways pull of the follow point toward the middle lane;
		/// turn pieces drive it to 0.
		/// </summary>
		[SerializeField, Range(0.0f, 1.0f)]
		float m_middleLaneWeight;

		/// <summary>
		/// Largest 3D distance between character and tracker at which an unlocked camera locks back
		/// onto the tracker.
		/// </summary>
		[SerializeField]
		float m_groundLockThreshold = 1.0f;

		/// <summary>
		/// Vertical gap between tracker and character above which a locked camera unlocks.
		/// </summary>
		[SerializeField]
		float m_groundUnlockCharacterThreshold = 1.0f;

		/// <summary>
		/// One-frame vertical movement of the tracker above which a locked camera unlocks.
		/// </summary>
		[SerializeField]
		float m_groundUnlockTrackerThreshold = 1.0f;

		/// <summary>
		/// Smooth time for decaying m_lockTransitionOffsetY to zero while locked; the in-air value
		/// below is used while unlocked.
		/// </summary>
		[SerializeField]
		float m_lockTransitionOffsetOnGroundSmoothing = 0.25f;

		[SerializeField]
		float m_lockTransitionOffsetInAirSmoothing = 2.5f;

		/// <summary>
		/// When set, the follow point keeps the character's own Y and m_lockTransitionOffsetY is
		/// not added at all.
		/// </summary>
		[SerializeField]
		bool m_followJumping;

		/// <summary>
		/// Y smooth time while rising during a spring jump to rails.
		/// </summary>
		[SerializeField]
		float m_yAxisSpringJumpSmoothing;

		/// <summary>
		/// Damped copy of the middle lane weight, so entering or leaving a turn eases the pull
		/// instead of snapping it.
		/// </summary>
		private float m_middleLaneWeightToUse;
		private float m_middleLaneWeightSmoothVelocity;

		/// <summary>
		/// Extra Y added to the follow point. It is set on lock or unlock to cancel the change of
		/// height source, then decays to zero.
		/// </summary>
		private float m_lockTransitionOffsetY;
		private float m_lockTransitionOffsetYVelocity;

		/// <summary>
		/// Absolute tracker Y change over the last frame; it is the input of the ascending
		/// smoothing curve.
		/// </summary>
		private float m_unlockDistanceFromTracker;

		/// <summary>
		/// Gap between the two Y sources used for aiming; it is set when the source switches and
		/// decays to zero.
		/// </summary>
		private float m_yOffset;
		private float m_yOffsetVelocity;


		public void Start()
		{
			m_middleLaneWeightToUse = m_middleLaneWeight;
			HLEventDispatch.RegisterInterest("ResetToOrigin", this);
			HLEventDispatch.RegisterInterest("TeamSwapCharacterSelected", this);
		}

		public void OnDestroy()
		{
			HLEventDispatch.UnregisterAllInterests(this);
		}

		/// <summary>
		/// Velocity state for the per-axis position damping; it carries over between frames and is
		/// zeroed on team swap.
		/// </summary>
		private Vector3 m_positionSmoothingVec = Vector3.zero;
		private Vector3 m_rotationSmoothingVec = Vector3.zero;
		/// <summary>
		/// Tracker position from the previous frame, used to measure how far the tracker moved in
		/// one frame.
		/// </summary>
		private Vector3 m_lastTrackerPosition = Vector3.zero;
		/// <summary>
		/// Character position at the end of the previous Update, used for the one-frame jump delta.
		/// </summary>
		private Vector3 m_lastCharacterPosition = Vector3.zero;
		/// <summary>
		/// True means the follow height comes from the tracker and false means it comes from the
		/// character; it starts locked.
		/// </summary>
		private bool m_lockedToTracker = true;
		/// <summary>
		/// True when the aim height is based on the unsmoothed target Y, false while spring jumping
		/// to rails, when it is based on the smoothed Y.
		/// </summary>
		private bool m_usingLocalPosition = true;

		public void Update()
		{
			// Don't do everything when the game is paused (this will make target transitions smoother when it happens, but this also allows us to manipulate the timescale when pausing to allow
			// dramatic transitions etc).
			if (Time.timeScale == 0)
			{
				return;
			}

			Player.Character currentCharacter = Player.Team.Instance.CurrentCharacter;

			if (currentCharacter == null)
			{
				return;
			}

			Transform cachedTransform = currentCharacter.transform;

			// Turn pieces aim for zero middle-lane pull; every other piece type uses the
			// configured weight.
			float middleLaneWeight = m_middleLaneWeight;
			if (currentCharacter.TrackRunner.GetCurrentPiece() != null)
			{
				switch (currentCharacter.TrackRunner.GetCurrentPiece().PieceType)
				{
				case Track.TrackPiece.Type.TurnLeft:
				case Track.TrackPiece.Type.TurnRight:
					middleLaneWeight = 0.0f;
					break;
				default:
					break;
				}
			}
	        
			// Eases toward the chosen weight over about 0.1 seconds, so a turn does not jerk the
			// camera sideways.
			m_middleLaneWeightToUse = Mathf.SmoothDamp(m_middleLaneWeightToUse, middleLaneWeight, ref m_middleLaneWeightSmoothVelocity, 0.1f);

			// Must run first: CalculateFollowPosition reads the lock flag and offset set here.
			CalculateTrackerLockAndOffset();

			// Calculate the position the camera should be focusing on
			Vector3 followPosition = CalculateFollowPosition();

			// Calculate the position the camera should go to
			Vector3 targetPosition = followPosition + CalculateCameraOffsetFromFollowPosition();
			// Target and current positions both go into the character's local space so the damping
			// acts on relative motion; the result goes back through the same transform.
			Vector3 localTargetPosition = cachedTransform.InverseTransformPoint(targetPosition);

			// Get our current position in local space. We will animate from this so that 'relative' motion is smooth.
			Vector3 localCurrentPosition = cachedTransform.InverseTransformPoint(transform.position);
			
			// Calculate the smoothing vector for box movement. Make sure we use local space to ensure 'relative' box movement is correct.
			Vector3 localSmoothingVector = CalculateMovementSmoothingVector(targetPosition);

			// Apply the smoothing to position in the local space of the target transform.
			Vector3 localSmoothedPosition = Vector3Extensions.SmoothDampIndependentAxis(localCurrentPosition, localTargetPosition, ref m_positionSmoothingVec, localSmoothingVector);
			Vector3 smoothedPosition = cachedTransform.TransformPoint(localSmoothedPosition);

			// Look at position needs to use the target position directly (no smoothing).
			Vector3 lookAtPosition = followPosition + CalulateCameraLookAtOffsetFromFollowPosition();

			// Height used only for aiming. It is normally the target Y, and the smoothed Y during
			// spring jumps to rails, with a decaying offset across each switch.
			float yPositionValueForRotaionCalculations = GetVirualPositionYValueForRotation(localTargetPosition.y, localSmoothedPosition.y);

			// X comes from the target and Z from the smoothed position, so the camera aims as if
			// it were already centred on the new lane.
			Vector3 virtualSmoothedPosition = new Vector3(localTargetPosition.x, yPositionValueForRotaionCalculations, localSmoothedPosition.z);
			Vector3 virtualWorldSmoothedPosition = cachedTransform.TransformPoint(virtualSmoothedPosition);

			// Calculate the rotation to target (use smoothed position here because we want the look at to go with the camera motion.
			// m_lookAtOffset.y else the camera will move before the character does on slopes.
			Vector3 cameraForward = (lookAtPosition) - (virtualWorldSmoothedPosition);

			cameraForward.Normalize();

			// Calculate the smoothed rotation of the camera [because pitch/roll will change if we use forward above].
			Vector3 upVectorForCamera = Vector3.Lerp(Vector3.up, cachedTransform.up, m_rollMultiplier);
			Quaternion currentRotationToTarget = Quaternion.LookRotation(cameraForward, upVectorForCamera);

			Vector3 eulerToRotationTo = currentRotationToTarget.eulerAngles;
			Vector3 currentEuler = transform.rotation.eulerAngles;
			// Euler angles are damped per axis in the order given by the tooltip: x pitch, y yaw,
			// z roll.
			Vector3 smoothedAngles = Vector3Extensions.SmoothDampAngleIndependentAxis(currentEuler, eulerToRotationTo, ref m_rotationSmoothingVec, m_rotationSmoothing);

			transform.position = smoothedPosition;

			transform.rotation = Quaternion.Euler(smoothedAngles);

			// Recorded last, so the next frame's jump delta covers exactly one frame of character
			// movement.
			m_lastCharacterPosition = currentCharacter.transform.position;
		}

		/// <summary>
		/// On a switch, m_yOffset is set to the gap between the old source and the new one, so the
		/// first value returned still matches the old source. For example, with target 5 and
		/// smoothed 3, entering a spring jump to rails sets the offset to 2 and returns about 3 + 2
		/// = 5; the offset then decays to 0 over about 0.1 seconds.
		/// </summary>
		private float GetVirualPositionYValueForRotation(float localTargetPosition, float localSmoothedPosition)
		{
			Player.Character currentCharacter = Player.Team.Instance.CurrentCharacter;

			float calculatedYPosition = 0.0f;
			if (currentCharacter.MainTrackMovementController.IsSpringJumpingToRails)
			{
				if (m_usingLocalPosition)
				{
					m_usingLocalPosition = false;
					m_yOffset = localTargetPosition - localSmoothedPosition;
				}
				m_yOffset = Mathf.SmoothDamp(m_yOffset, 0.0f, ref m_yOffsetVelocity, 0.1f);
				calculatedYPosition = localSmoothedPosition + m_yOffset;
			}
			else
			{
				// Leaving the spring jump does the reverse: the offset is smoothed minus target,
				// so the result starts at the smoothed Y.
				if (!m_usingLocalPosition)
				{
					m_usingLocalPosition = true;
					m_yOffset = localSmoothedPosition - localTargetPosition;
				}
				m_yOffset = Mathf.SmoothDamp(m_yOffset, 0.0f, ref m_yOffsetVelocity, 0.1f);
				calculatedYPosition = localTargetPosition + m_yOffset;
			}

			return calculatedYPosition;
		}

		/// <summary>
		/// Builds per-axis smooth times for the local position damping. Z is always left at 0, and
		/// Y stays 0 during a spring jump that is not to rails.
		/// </summary>
		Vector3 CalculateMovementSmoothingVector(Vector3 targetPosition)
		{
			Vector3 smoothingVector = Vector3.zero;

			// X smoothing is for lane changes, always the same.
			smoothingVector.x = m_laneChangeSmoothing;

			// Falling is decided in world Y, by comparing the target against the camera's current
			// height.
			if (targetPosition.y < transform.position.y)
			{
				// Smool out the falling. Note this does involve gravity, just that we don't want to move at the rate of the character until we see something properly.
				smoothingVector.y = m_yAxisFallingSmoothing;
			}
			else
			{
				Player.Character currentCharacter = Player.Team.Instance.CurrentCharacter;

				if (currentCharacter.MainTrackMovementController.IsSpringJumpingToRails)
				{
					smoothingVector.y = m_yAxisSpringJumpSmoothing;
				}
				else if (currentCharacter.MainTrackMovementController.IsSpringJumping) // Ignore Y smoothing for fake spring jumping, we want to keep a smooth rotation.
				{
				}
				else
				{
					// Otherwise, rising uses the curve keyed by how far the tracker moved
					// vertically this frame.
					smoothingVector.y = m_yAxisAscendingSmoothing.Evaluate(m_unlockDistanceFromTracker);
				}
			}

			return smoothingVector;
		}

		/// <summary>
		/// While locked, this unlocks when the tracker and character are too far apart vertically,
		/// when the tracker moves too far in one frame, or when a spring jump or rail hop starts.
		/// While unlocked, it relocks once the character is within m_groundLockThreshold of the
		/// tracker. Either switch sets the offset so the follow height does not jump, and the
		/// offset then decays.
		/// </summary>
		private void CalculateTrackerLockAndOffset()
		{
			Player.Character currentCharacter = Player.Team.Instance.CurrentCharacter;

			float currentY = currentCharacter.TrackRunner.Position.y;
			float currentCharacterY = currentCharacter.transform.position.y;

			// Check if we should unlock from the player first.
			bool unlockFromCharacter = Mathf.Abs(currentY - currentCharacterY) > m_groundUnlockCharacterThreshold;
			bool unlockFromTracker = Mathf.Abs(currentY - m_lastTrackerPosition.y) > m_groundUnlockTrackerThreshold;
			bool fakeSpringJump = currentCharacter.MainTrackMovementController.IsSpringJumping;
			bool railHopping = currentCharacter.MainTrackMovementController.IsRailHopping;

			m_unlockDistanceFromTracker = Mathf.Abs(currentY - m_lastTrackerPosition.y);

			if (m_lockedToTracker)
			{
				if (unlockFromCharacter || fakeSpringJump || unlockFromTracker || railHopping)
				{
					m_lockedToTracker = false;

					// On unlock the follow Y becomes the character's Y plus this offset, which
					// equals last frame's tracker Y. For example, tracker 2 and character 3 give
					// an offset of -1, and 3 + -1 = 2.
					m_lockTransitionOffsetY = m_lastTrackerPosition.y - currentCharacterY;

					// Fix up transition offset for downhill transitions and so on...
					if (currentY > m_lastTrackerPosition.y)
					{
						m_lockTransitionOffsetY = 0.0f; //< Reset y offset
					}

				}
			}
			else
			{
				if ((currentCharacter.transform.position - currentCharacter.TrackRunner.Position).magnitude <= m_groundLockThreshold)
				{
					m_lockedToTracker = true;

					// On lock the follow Y switches to the tracker, and this offset keeps it at
					// the character's height. For example, character 1.2 and tracker 1.0 give an
					// offset of 0.2.
					m_lockTransitionOffsetY = currentCharacterY - currentY;
				}
			}

			// Stored after the checks, so the tracker-move check above always compares against the
			// previous frame.
			m_lastTrackerPosition = currentCharacter.TrackRunner.Position;

			// While jumping and unlocked, subtracting the character's vertical move keeps the
			// character Y plus the offset constant, so the follow height holds still during the
			// jump apart from the decay.
			if (currentCharacter.MainTrackMovementController.IsJumping && !m_lockedToTracker)
			{
				Vector3 characterWorldDelta = currentCharacter.transform.position - m_lastCharacterPosition;
				m_lockTransitionOffsetY -= characterWorldDelta.y;
			}

			// Decays toward zero with the ground or air smooth time, so the follow point slides
			// onto its current height source.
			float lockTransitionOffsetSmoothing = m_lockedToTracker ? m_lockTransitionOffsetOnGroundSmoothing : m_lockTransitionOffsetInAirSmoothing;
			m_lockTransitionOffsetY = Mathf.SmoothDamp(m_lockTransitionOffsetY, 0.0f, ref m_lockTransitionOffsetYVelocity, lockTransitionOffsetSmoothing);
		}

		private Vector3 CalculateFollowPosition()
		{
			Player.Character currentCharacter = Player.Team.Instance.CurrentCharacter;

			Transform cachedTransform = currentCharacter.transform;

            Vector3 followPosition = cachedTransform.position;

			if (!m_followJumping)
			{
	            // Locked uses the tracker's Y and unlocked uses the character's; in both cases the
	            // transition offset is then added.
	            followPosition.y = m_lockedToTracker ? currentCharacter.TrackRunner.Position.y : followPosition.y;

	            followPosition.y += m_lockTransitionOffsetY;
			}

            // Ok lets do some work out where to point at using the lane position sets.
            LightweightTransform middleLaneTransform = currentCharacter.TrackRunner.getLaneTransform(Track.TrackPiece.Lane.Middle);

            Vector3 middleLanePosition = middleLaneTransform.Location;

            // Pulls the point toward the middle lane by the damped weight, then keeps only the
            // part along the character's right axis, so the pull never moves it forward or up. For
            // example, weight 0.5 with the middle lane 4 units to the right moves it 2 units
            // right.
            Vector3 lerpTarget = Vector3.Lerp(followPosition, middleLanePosition, m_middleLaneWeightToUse);
            Vector3 facingVector = lerpTarget - followPosition;
            facingVector = Vector3.Dot(facingVector, cachedTransform.right) * cachedTransform.right;
            lerpTarget = followPosition + facingVector;

            // On spline tracks the point is never allowed below the lowest tracker position.
            if (currentCharacter.TrackRunner.GetCurrentTrack().TrackType == Track.Track.Type.Spline)
            {
                lerpTarget.y = Mathf.Max(lerpTarget.y, currentCharacter.TrackRunner.getLowestTrackerPosition().y);
            }

			return lerpTarget;
		}

		/// <summary>
		/// Rotates unit forward by the fixed tilt and yaw, then by the character's world yaw alone,
		/// and scales it by m_distanceFromTarget. The character's pitch and roll never change the
		/// offset.
		/// </summary>
		private Vector3 CalculateCameraOffsetFromFollowPosition()
		{
			Player.Character currentCharacter = Player.Team.Instance.CurrentCharacter;

			Vector3 currentCharacterRotation = currentCharacter.transform.rotation.eulerAngles;

			// Calculate a Quaternion that sits behind the target in a consistent way. We only take the latitudinal and longditudinal and combine it in order to
			// stop the roll and pitch being involved in the calculation of sitting behind the target. It makes it better to write and use.
			Quaternion behindRotation = Quaternion.AngleAxis(m_latitudinalRotationAngle, Vector3.up) *
				Quaternion.AngleAxis(m_longditudinalRotationAngle, Vector3.right);

			// Take the direction of the component described above as facing vector and rotate that by the target y axis. This will ensure that the camera is always behind
			// the target and not attached to it.
			Vector3 lookingVector = behindRotation * Vector3.forward;

			lookingVector = Quaternion.AngleAxis(currentCharacterRotation.y, Vector3.up) * lookingVector;

			Vector3 offsetVector = lookingVector * m_distanceFromTarget;

			return offsetVector;
		}

		/// <summary>
		/// Turns the look-ahead offset by the character's yaw only.
		/// </summary>
		private Vector3 CalulateCameraLookAtOffsetFromFollowPosition()
		{
			Player.Character currentCharacter = Player.Team.Instance.CurrentCharacter;

			Vector3 currentCharacterRotation = currentCharacter.transform.rotation.eulerAngles;

			Quaternion rotation = Quaternion.AngleAxis(currentCharacterRotation.y, Vector3.up);

			Vector3 offset = rotation * m_lookAheadOffset;

			return offset;
		}

		/// <summary>
		/// Applies resetTransform to the camera's world matrix and to both remembered positions, so
		/// they share the moved frame. Otherwise the next frame's tracker-move and jump deltas
		/// would include the whole shift.
		/// </summary>
		void Event_ResetToOrigin(Matrix4x4 resetTransform)
		{
            Matrix4x4 value = resetTransform * transform.localToWorldMatrix;

            transform.position = Vector3Extensions.ExtractTranslationFromMatrix(ref value);
            transform.rotation = QuaternionExtensions.ExtractRotationFromMatrix(ref value);

			m_lastTrackerPosition = resetTransform.MultiplyPoint3x4(m_lastTrackerPosition);

			m_lastCharacterPosition = resetTransform.MultiplyPoint3x4(m_lastCharacterPosition);
		}

		/// <summary>
		/// Snaps the camera onto the newly selected character with zero rotation; Update then damps
		/// it out to the follow offset.
		/// </summary>
		void Event_TeamSwapCharacterSelected()
		{
			transform.position = Player.Team.Instance.CurrentCharacter.transform.position;
			transform.eulerAngles = Vector3.zero;

			m_lastCharacterPosition = Player.Team.Instance.CurrentCharacter.transform.position;

			// Reset the tracker to be based off where the player is warping to...?
			m_lastTrackerPosition = m_lastCharacterPosition;

			// Reset the smoothing vector so we don't "warp in" to the team.
			m_positionSmoothingVec = Vector3.zero;
		}
	}
}

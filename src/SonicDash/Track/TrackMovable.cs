/*
 * Moves a track object along its track once the current character comes within the activation
 * distance, driving it each physics step through a TrackRunner built in Initialize. Activation
 * compares squared distances. Non-enemies start at once. Enemies first report DistanceActivated
 * and only start after HaveConfirmation is set, which TrackMovableAnimatorHelper.StartMoving does.
 * While moving, the placeable is handed from one track segment to the next as the runner crosses
 * them. Initialize must run before activation, because FixedUpdate and the reset handler use the
 * runner it creates.
 */
using System.Linq;
using UnityEngine;
using SonicDash;
using SonicDash.Player;
using SonicDash.Utils;
using SonicDash.Objects;

namespace SonicDash.Track
{
    public class TrackMovable : MonoBehaviour
    {
        [SerializeField]
        private SpeedDescriptor m_speedDescriptor = null;

        [SerializeField]
        private float m_activationDistance;
        public SpeedDescriptor SpeedDescriptor { get { return m_speedDescriptor; } set { m_speedDescriptor = value; } }
        public float ActivationDistance { get { return m_activationDistance; } set { m_activationDistance = value; } }
        private TrackPlaceable m_placeable;
        private bool m_active = false;
        private TrackRunner m_trackRunner = null;
        private Track m_track = null;
        /// <summary>
        /// Squared so FixedUpdate can compare against sqrMagnitude without a square root. With an
        /// activation distance of 20, this is 400, so a character 15 units away (225) activates the
        /// object.
        /// </summary>
        private float m_squaredDistanceToActivate = 0f;
        private TrackSegment m_previousSegment = null;
        private Enemy m_enemy = null;
        private bool m_forceStop = false;
        private Rigidbody m_rigidBody;

        /// <summary>
        /// Starts at infinity so the first comparison never reports moving away.
        /// </summary>
        private float m_squaredPreviousDistance = float.PositiveInfinity;
        public bool IsMovingAwayFromCharacter { get; set; }
        public bool HaveConfirmation { get; set; }

        private void Awake()
        {
            m_enemy = GetComponent<Enemy>();
            m_speedDescriptor = GetComponent<SpeedDescriptor>();
            m_placeable = GetComponent<TrackPlaceable>();
        }

        /// <summary>
        /// The runner is built at the placeable's own lane, then repositioned using the lane passed
        /// in. The track is taken from the grandparent transform.
        /// </summary>
        public void Initialize(TrackPiece.Lane lane)
        {
            m_active = false;
            m_previousSegment = null;
            m_rigidBody = GetComponent<Rigidbody>();
            m_track = transform.parent.parent.GetComponent<Track>();
			m_squaredDistanceToActivate = Mathf.Pow(m_activationDistance, 2);

			m_trackRunner = new TrackRunner(m_track, m_placeable.m_lane, transform.position, m_speedDescriptor, null, null, 0f);
			m_trackRunner.RecalculatePosition(m_track, transform.position, lane);
        }

		public void ForceActivate()
		{
			m_active = true;
		}

        /// <summary>
        /// Drops the runner. Any later activation needs Initialize again.
        /// </summary>
        public void Clear()
        {
            m_trackRunner = null;
            m_active = false;
            m_speedDescriptor.ResetProgress();
        }

        /// <summary>
        /// Only ever lowers the distance. The squared threshold used in FixedUpdate is recomputed
        /// only in Initialize and Start, so the clamp affects activation after one of those runs.
        /// </summary>
        public void EnforceMaxActivationDistance(float maxDistance)
        {
            if (m_activationDistance > maxDistance)
            {
                m_activationDistance = maxDistance;
            }
        }

        /// <summary>
        /// Lasts until the next OnEnable, OnDisable, Start or Reset, each of which clears the flag.
        /// </summary>
        public void ForceStop()
        {
            m_forceStop = true;
        }

        void Reset()
        {
            m_forceStop = false;
            m_speedDescriptor = GetComponent<SpeedDescriptor>();
        }

        void Start()
        {
            m_squaredDistanceToActivate = Mathf.Pow(m_activationDistance, 2);
            IsMovingAwayFromCharacter = false;

            m_forceStop = false;

            m_track = transform.parent.parent.GetComponent<Track>();
        }

        void OnEnable()
        {
            m_forceStop = false;
            HLEventDispatch.RegisterInterest("ResetToOrigin", this);
        }

        void OnDisable()
        {
            m_forceStop = false;
            HLEventDispatch.UnregisterInterest("ResetToOrigin", this);
        }

        void FixedUpdate()
        {
            // Skips everything, including the moving-away tracking at the end.
            if (m_forceStop)
            {
                return;
            }

            if (TracksManager.Instance == null || TracksManager.Instance.IsRunning == false)
            {
                return;
            }

            if (Team.Instance == null || Team.Instance.CurrentCharacter == null)
            {
                return;
            }

            Vector3 playerToPositionVector = transform.position - Team.Instance.CurrentCharacter.transform.position;

            if (!m_active)
            {
                if (Team.Instance == null || Team.Instance.CurrentCharacter == null)
                {
                    return;
                }

                if (playerToPositionVector.sqrMagnitude < m_squaredDistanceToActivate)
                {
                    // An enemy in range keeps calling DistanceActivated every step until
                    // confirmation arrives, and only then starts moving.
                    if(m_enemy != null)
                    {
                        if(!HaveConfirmation)
                        {
                            m_enemy.DistanceActivated();
                        }
                        else
                        {
                            m_active = true;
							// Repositions from the object's current position on any lane before
							// its first move.
							m_trackRunner.RecalculatePosition(m_track, transform.position, TrackPiece.Lane.Any);
                        }
                    }
                    else
                    {
                        m_active = true;
						m_trackRunner.RecalculatePosition(m_track, transform.position, TrackPiece.Lane.Any);
                    }
                }
            }
            else
            {
                // Confirmation is consumed once the object is active, so it is false again if the
                // object is later deactivated.
                HaveConfirmation = false;

                // While the character is dead, the object holds still and its speed progress does
                // not advance.
                if (Team.Instance.CurrentCharacter.MainTrackMovementController.IsDeadState == true)
                {
                    return;
                }

                m_speedDescriptor.IncreaseProgress(Time.fixedDeltaTime);

                m_trackRunner.Update(transform.position);

				// Moves through the rigidbody when there is one, so the move goes through physics;
				// otherwise it sets the transform directly.
				if ( m_rigidBody != null )
				{
					m_rigidBody.MovePosition(m_trackRunner.Position);
				}
				else
				{
					transform.position = m_trackRunner.Position;
				}

                TrackSegment currentSegment = m_trackRunner.GetCurrentSegment();
                
                // A transfer happens only on a real change between two non-null segments. The
                // first active step only records the segment.
                if(m_previousSegment != null && m_previousSegment != currentSegment)
                {
                    if(currentSegment != null)
                    {
                        TrackSegment.TransferPlaceable(m_previousSegment, currentSegment, m_placeable);
                    }
                }

                m_previousSegment = currentSegment;
            }

            // Runs whether or not the object is active, comparing this step's squared distance
            // with the previous one.
            if (playerToPositionVector.sqrMagnitude > m_squaredPreviousDistance)
            {
                IsMovingAwayFromCharacter = true;
            }
            else
            {
                IsMovingAwayFromCharacter = false;
            }
            m_squaredPreviousDistance = playerToPositionVector.sqrMagnitude;
        }

        /// <summary>
        /// Registered under "ResetToOrigin" while enabled. It snaps the runner back onto the track
        /// from the current position and ignores the matrix.
        /// </summary>
        private void Event_ResetToOrigin(Matrix4x4 resetTransform)
        {
            if (gameObject.activeInHierarchy)
            {
				m_trackRunner.RecalculatePosition(transform.position);
            }
        }
    }
}

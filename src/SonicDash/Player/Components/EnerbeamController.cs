using System;
using UnityEngine;
using SonicDash.Constants;
using static SonicDash.Gameplay.Magnetizer;
using SonicDash.Objects;
using SonicDash.SpriteBehaviour;
using SonicDash.Sprites;
using SonicDash.Splines;
using SonicDash.Track;
using SonicDash.Utils;
using SonicDash.Inventory;

namespace SonicDash.Player.Components
{
    [System.Serializable]
    public class EnerbeamController
    {
        private EnerbeamControllerParameters m_parameters;

        // copy of character for convenience
        private Character m_character;

        // whip for rendering
        private GameObject m_whipModel;

        // level responsible for inspecting geometry
        private Track.Track m_parentTrack;
        public Track.Track.Type TrackType => m_parentTrack.TrackType;
        public BeamRunner Runner => m_beamTracker;

        // states
        private BeamRunner m_beamTracker;
        private SpeedDescriptor m_movementSpeedDescriptor;
        public float EnerbeamHangingDistance => m_parameters.m_enerbeamHangingDistance; // how far out to reach for the enerbeam
        public float EnerbeamLaunchTime => m_parameters.m_enerbeamLaunchTime;
        public float EnerbeamInitialPullTime => m_parameters.m_enerbeamLaunchPull; // smoothdamp time for the grapple snapping
        public float EnerbeamMaxAngle => m_parameters.m_enerbeamMaxAngle; // degrees to the left and right the beam can rotate
        private bool m_enabled = false;

        // the number used to move the character along the beam
        public float SplineProgress => m_beamTracker.Tracker.SplineRatio;

        public TrackSegment GetCurrentSegment()
        {
            return (null == m_beamTracker ? null : m_beamTracker.Segment);
        }

        public TrackPiece GetCurrentPiece()
        {
            return (null == m_beamTracker ? null : m_beamTracker.Piece);
        }

        public TrackPiece.Lane GetCurrentLane()
        {
            return TrackPiece.Lane.Middle;
        }

        public Track.Track GetCurrentTrack()
        {
            return m_parentTrack;
        }

        private float m_currentHangingAngle = 0f;
        private float m_currentHangingAngleVelocity = 0f;

        private float m_characterRotation = 0f;
        private float m_characterRotationVelocity = 0f;

        private Vector3 m_launchOffset = Vector3.zero;
        private Vector3 m_launchOffsetVelocity = Vector3.zero;

        public bool Enabled
        {
            get { return m_enabled; }
            set
            {
                SpriteInstance sab;
                var el = SpriteInventory.Instance.GetEquippedBehaviour<EnerbeamDurationBehaviour>(out sab);
                if(null != el && null != sab && Enabled != value)
                {
                    sab.SetEffectActive(value);
                }
                m_enabled = value;
                if(null != m_whipModel)
                {
                    m_whipModel.SetActive(value);
                }
            }
        }
        public int CalcEnerbeamTrackLength()
        {
            int trackLength = 0;

            SpriteInstance sab;
            EnerbeamDurationBehaviour edb = SpriteInventory.Instance.GetEquippedBehaviour<EnerbeamDurationBehaviour>(out sab);
            if (edb)
            {
                trackLength = edb.GetExtraDuration(sab, false);
            }
            return m_parameters.m_enerbeamMinLength + trackLength;
        }


		public void Initialise(Character character, SpeedDescriptor speedDescriptor)
        {
            // grab the character's parameters
            var parameterOverride = character.GetComponentInChildren<EnerbeamControllerParametersOverride>();
            m_parameters = null == parameterOverride ? MonoSingleton<CharacterDefaultParameters>.Instance.m_enerbeamControllerParameters : parameterOverride.m_enerbeamParameters;

            m_character = character;

            // build whip for this character
            if (null == m_whipModel)
            {
                m_whipModel = UnityEngine.Object.Instantiate(m_parameters.m_enerbeamWhipModel);

                if (null != m_character.HandBone)
                {
                    m_whipModel.transform.SetParent(m_character.HandBone.transform);
                    m_whipModel.transform.localPosition = Vector3.zero;
                    m_whipModel.transform.localRotation = Quaternion.identity;
                    m_whipModel.transform.localScale = Vector3.one;
                    var temp = m_whipModel.transform.Find("enerbeam_mesh");
                    temp.gameObject.GetComponent<Renderer>().material.SetColor("enerbeam_color", m_character.EnerbeamWhipColour);
                }
            }

            // cache our character's movement speed controller
            m_movementSpeedDescriptor = speedDescriptor;
            

            // ready to go
            Reset();
        }

        public void Reset()
        {
            if (null != m_whipModel)
            {
                m_whipModel.SetActive(false);
            }
            Enabled = false;
            // grab geometry's main part

            m_parentTrack = TracksManager.Instance.GetTrack(Track.Track.Type.Enerbeam);
        }

        public void Shutdown()
        {
            UnityEngine.Object.Destroy(m_whipModel);
            m_whipModel = null;
        }

        public void FixedUpdate(float timeDelta)
        {
            if (!Enabled || timeDelta <= 0.0f)
            {
                return;
            }

            // update the tracker. a failed update means we couldn't find the next track segment. fail to the ground
            if (UpdateTracker())
            {
                // update the character position
                UpdateCharacterPosition(timeDelta);
            }
        }

        public void LateUpdate()
        {
            UpdateWhipModel();
        }

        public void Update(float timeDelta)
        {

        }

        private bool UpdateTracker()
        {
            float mover = m_movementSpeedDescriptor.GetSpeed();

            // take into account the launch direction by applying a drag based on how large the current offset is
            mover -= m_launchOffset.magnitude * m_parameters.m_enerbeamLaunchWhipLengthDragFactor;
            mover = Mathf.Max(mover, 0.0f);

            float progress = mover * m_parameters.m_enerbeamSpeedMultiplier;

            // if we have data about the beam, update it
            if (m_beamTracker != null && m_beamTracker.Valid)
            {
                if (m_beamTracker.NextSpline == null)
                {
                    // find it
                    m_beamTracker.FindNextSpline(m_parentTrack);
                }
                bool reachedEnd = m_beamTracker.Tracker.AdvanceAlongSpline(progress, m_beamTracker.NextSpline);
                m_beamTracker.Tracker.GetTransform(ref m_beamTracker.m_position, ref m_beamTracker.m_orientation);

                // if we reached the end, advance to the next segment
                if (reachedEnd)
                {
                    if (!MoveOntoNextSegment(m_beamTracker))
                    {
                        // the beam ended.
                        m_character.AnimationController.LeaveEnerbeam();
                        
                        m_character.EnerbeamFinished();

                        return false;
                    }
                }
            }
            return true;
        }

        private void UpdateCharacterPosition(float timeDelta)
        {
            if (null == m_character)
            {
                return;
            }

            // direction of tilt to hand tilt sensitivity to value over 1
            float tiltPercentage = SimpleGestureMonitor.Instance.Tilt.x * m_parameters.m_enerbeamTiltSensitivity;
            tiltPercentage = Mathf.Clamp(tiltPercentage, -1.0f, 1.0f);

            // get the angle we should be at
            float targetAngle = tiltPercentage * m_parameters.m_enerbeamMaxAngle;

            // spring to target angle
            float force = (targetAngle - m_currentHangingAngle) * m_parameters.m_enerbeamUserPull;

            // all good, work out some motion through the air (based on momentum)
            float fluidResistance = m_currentHangingAngleVelocity * -m_parameters.m_enerbeamAirResistance;

            // add momentum
            m_currentHangingAngleVelocity += (force + fluidResistance) * timeDelta;
            m_currentHangingAngle += m_currentHangingAngleVelocity * timeDelta;

            // show hanging angle
            Quaternion rotation = Quaternion.identity;
            rotation.eulerAngles = Vector3.forward * m_currentHangingAngle;

            // get the direction to the beam
            Vector3 xyOffset = rotation * (Vector3.down * m_parameters.m_enerbeamHangingDistance);

            // move on the target position
            Vector3 position = m_beamTracker.m_position + xyOffset;
            position -= Vector3.forward * m_parameters.m_enerbeamHangingBehindDistance;

            // apply launch offset

            m_launchOffset = Vector3.SmoothDamp(m_launchOffset, Vector3.zero, ref m_launchOffsetVelocity, m_parameters.m_enerbeamLaunchPull);

            m_character.CharacterRigidBody.MovePosition(position + m_launchOffset);

            // calculate character's facing using velocity
            m_characterRotation = Mathf.SmoothDamp(m_characterRotation, m_currentHangingAngleVelocity * m_parameters.m_enerbeamCharacterRotationFactor, ref m_characterRotationVelocity, m_parameters.m_enerbeamCharacterRotationSmoothing);

            Quaternion temp = Quaternion.AngleAxis(m_characterRotation, Vector3.up);

            // rotate the character to match the beam
            m_character.CharacterRigidBody.MoveRotation(temp * rotation);

            LightWeightRingStreak.MagnetizeRingsAtDistanceFromCharacter(m_character.transform.position, m_parameters.m_enerbeamMagnetRange, m_parameters.m_enerbeamMagnetAttractionTime, MagneticObject.All);
        }

        private void UpdateWhipModel()
        {
            if (!Enabled) return;
            // update the length of the whip model to match the character
            if (null != m_whipModel && null != m_whipModel.transform.parent && null != m_beamTracker && m_beamTracker.Valid)
            {
                Vector3 whipStart = m_whipModel.transform.parent.position;
                Vector3 whipEnd = m_beamTracker.m_position;

                Vector3 whipDirection = whipEnd - whipStart;

                // set direction
                m_whipModel.transform.LookAt(whipEnd);

                // apply correct stretching and contraction
                Vector3 scale = m_whipModel.transform.localScale;
                scale.z = Vector3.Magnitude(whipDirection) * 0.5f;	// seems long by default, so halving it here!!!
                m_whipModel.transform.localScale = scale;
            }
        }

        /*
         * Entry point for interaction. Places the character on the nearest point on the beam and returns success.
         */
        public bool SetUpHanger(Track.Track parentTrack)
        {
            // grab geometry's main part
            m_parentTrack = parentTrack;

            // find position on the tracker
            TrackSegment trackSegment = m_parentTrack.FindNearestSegment(m_character.transform.position);
            if (null == trackSegment)
            {
                return false;
            }

            // initialise
            m_beamTracker = new BeamRunner(m_character.transform.position, m_parentTrack, trackSegment);

            // setup fixed parameters
            m_currentHangingAngle = 0.0f;
            m_currentHangingAngleVelocity = 0.0f;

            // setup character rotation for visuals
            m_characterRotation = 0.0f;
            m_characterRotationVelocity = 0.0f;

            RecalculatePosition(parentTrack, m_character.transform.position);

            // locate the launch position on the beam and use this to dist
            m_launchOffset = m_character.transform.position - m_beamTracker.m_position;

            return true;
        }

        private void RecalculatePosition(Track.Track parentTrack, Vector3 newPosition)
        {
            // readjust the tracker when coming off the enerbeam or changing character
            m_parentTrack = parentTrack;
            BaseSpline.SplinePosition trackPosition = new BaseSpline.SplinePosition();
            //find our temporary spline segments for checking against the current beam position
            TrackSegment trackSegment = null;
            float bestMatch = float.MaxValue;
            int nearestIndex = 0;
            for (int index = 0; index < m_parentTrack.m_segments.Count; ++index)
            {
                trackSegment = m_parentTrack.m_segments[index];
                if (null == trackSegment)
                {
                    continue;
                }
                TrackPiece trackPiece = trackSegment.Pieces[1];
                BaseSpline.SplinePosition nearest = trackPiece.Spline.FindNearestPointOnSpline(newPosition);
                if (Vector3.Distance(nearest.m_position, newPosition) < bestMatch)
                {
                    trackPosition = nearest;
                    bestMatch = Vector3.Distance(nearest.m_position, newPosition);
                    nearestIndex = index;
                }
            }
            //validate the result
            if (nearestIndex < m_parentTrack.m_segments.Count)
            {
                m_beamTracker.SetSegment(m_parentTrack, m_parentTrack.m_segments[nearestIndex]);
                m_beamTracker.SetPosition(trackPosition);
            }
        }

        private bool MoveOntoNextSegment(BeamRunner tracker)
        {
            TrackSegment nextSegment = m_parentTrack.GetNextSegment(tracker.Segment);

            if (null == nextSegment)
            {
                return false;
            }

            // move onto the next segment
            tracker.SetSegment(m_parentTrack, nextSegment);
            return true;
        }
    }
}

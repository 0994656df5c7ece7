/*
 * A piece of scenery laid alongside the track; its kind matches the stretch of track it stands by.
 */
using UnityEngine;

namespace SonicDash.Track
{
    public class ScenicSegment : MonoBehaviour
    {
        public enum Type
        {
            Normal,
            Start,
            TurnLeft,
            TurnRight,
            Fork,
        }

        public Type m_type;
    }
}

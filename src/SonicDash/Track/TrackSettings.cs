/*
 * Supplies a track grid size of 1.5 from one shared settings object, which is created the first
 * time GridSize is read.
 */
using UnityEngine;

namespace SonicDash.Track
{
    public class TrackSettings
    {
        private float m_gridSize = 1.5f;
        static private TrackSettings s_instance = null;
        static public float GridSize { get { return Instance.m_gridSize; } }


        static private TrackSettings Instance
        {
            get
            {
                // Later reads reuse the object made by the first access.
                if (s_instance == null) {
                    s_instance = new TrackSettings();
                }

                return s_instance;
            }
        }
    }
}

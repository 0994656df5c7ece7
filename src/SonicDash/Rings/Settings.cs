using System;
using SonicDash.Utils;
using UnityEngine;

namespace SonicDash.Rings {
    [Serializable]
    public class Settings : ScriptableObject {
        [SerializeField] float m_ringSpacing = 1.5f; //Spacing between streaks
        [SerializeField] float m_ringYOffset = 0.4f; //Y offset for rings
        [SerializeField] float m_streakCullDistance = 200.0f; //Distance for culling for gold rings
        [SerializeField] float m_ringCullDistance = 50.0f; //Distance for culling for standard rings
        [SerializeField] Vector3[] m_ringScale = new Vector3[Ring.TypeLength]; //Ring Scales
        [SerializeField] float[] m_animationSpeed = new float[Ring.TypeLength]; //Ring animation speeds

        static Settings s_instance = null; //Instance for loading ring settings

        public static float Spacing { get { return Mathf.Max(0.1f, Instance.m_ringSpacing); } } //Ring Spacing
        public static float Offset { get { return Instance.m_ringYOffset; } } //Ring Y offset
        public static Vector3[] Scale { get { return Instance.m_ringScale; } } //Ring scales
        public static float[] AnimationSpeed { get { return Instance.m_animationSpeed; } } //Ring Animation Speeds
        public static float StreakCullDistance { get { return Instance.m_streakCullDistance; } } //Distance for generating gold rings
        public static float RingCullDistance { get { return Instance.m_ringCullDistance; } } //Distance for generating standard rings

        /// <summary>
        /// This inctance.
        /// </summary>
        public static Settings Instance
        {
            get
            {
                if (s_instance == null) {
                    s_instance = Assets.Load<Settings>();
                    if (s_instance == null) {
                        s_instance = CreateInstance<Settings>();
                        Reset();
                    }
                }

                return s_instance;
            }
        }


        /// <summary>
        /// Reset this instance
        /// </summary>
        public static void Reset() {
            s_instance.m_ringSpacing = 0.75f;
            s_instance.m_ringYOffset = 0.4f;
            for(int i = 0; i < s_instance.m_ringScale.Length; ++i) {
                s_instance.m_ringScale[i] = Vector3.one;
                s_instance.m_animationSpeed[i] = 25.0f;
            }
        }
    }
}

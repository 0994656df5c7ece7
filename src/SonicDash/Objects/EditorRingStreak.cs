/*
 * Holds inspector settings for a ring streak that also runs in edit mode. Range attributes clamp
 * each value in the inspector, and nothing in this class reads the fields itself.
 */
using SonicDash.Rings;
using UnityEngine;

namespace SonicDash.Objects
{
    [ExecuteInEditMode]
    public class EditorRingStreak : LightWeightRingStreak
    {
        [Range(1,100)]
        [SerializeField] private int m_springArcRingCount = 20;
        [SerializeField] private Ring.Type[] m_springArcPattern;
        [Range(0.2f,1f)]
        [SerializeField] private float m_visualJumpDuration = 0.4f;
        [Range(10f,40f)]
        [SerializeField] private float m_visualPlayerSpeed = 20f;

        [Range(1f,5f)]
        [SerializeField] private float m_visualJumpHeight = 2f;
        [Range(0.1f,4f)]
        [SerializeField] private float m_ringSpacing = 2.5f;
        
        [SerializeField] private bool m_overrideRingSpacing;
    }
}

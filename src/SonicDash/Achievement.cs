/*
 * One achievement under the AchievementsManager: its platform id and the profile stat it counts
 * towards a target. Progress is a percentage, kept in the player state; when the stat has moved
 * the progress on, the new value waits in m_pendingCompletion until the manager saves and reports it.
 */
using UnityEngine;

namespace SonicDash
{
    public class Achievement : MonoBehaviour
    {
        [SerializeField]
        private string m_achievementId = string.Empty;
        [SerializeField]
        private PlayerStats.Stat m_stat = PlayerStats.Stat.DistanceRun_TotalProfile;
        [SerializeField]
        private long m_target = 1;

        [System.NonSerialized]
        public bool m_dirty;
        [System.NonSerialized]
        public float m_pendingCompletion;

        public string AchievementID
        {
            get { return m_achievementId; }
        }

        public float Progress
        {
            get { return PlayerState.Instance != null ? PlayerState.Instance.GetAchievementProgress(name) : 0.0f; }
        }

        public bool Unlocked
        {
            get { return Progress >= 100.0f; }
        }

        private void Update()
        {
            if (PlayerState.Instance == null || PlayerStats.Instance == null || Unlocked)
            {
                return;
            }
            float completion = Mathf.Min(100.0f, 100.0f * PlayerStats.Instance.GetStat(m_stat) / m_target);
            if (completion > Progress && completion > m_pendingCompletion)
            {
                m_pendingCompletion = completion;
                m_dirty = true;
                AchievementsManager.Instance.m_dirtyAchievement = true;
            }
        }
    }
}

/*
 * Collects the Achievement components under this object once in Awake and keeps them in a fixed
 * array for index lookups and unlock counts. When m_dirtyAchievement is set and no run is in
 * progress, LateUpdate writes each achievement flagged m_dirty into the player state, reports it
 * to the social plugin, then clears its flag and pending value. After the PlayerStateLoadComplete
 * event, every achievement's current Progress is reported again so the social side matches the
 * loaded state.
 */
using UnityEngine;

namespace SonicDash
{
    public class AchievementsManager : MonoSingleton<AchievementsManager>
    {
        private Achievement[] m_achievements;

	[System.NonSerialized]
        public bool m_dirtyAchievement;    // true if there is a pending achievement update

        protected override void Awake()
        {
            base.Awake();

            // Passing false skips inactive children, and the array is built only here, so
            // achievements added later are not tracked.
            m_achievements = gameObject.GetComponentsInChildren<Achievement>(false);
            HLEventDispatch.RegisterInterest("PlayerStateLoadComplete",this);
        }

        private void Event_PlayerStateLoadComplete(PlayerState state)
        {
            //sync achievement progress with the player state
            ReportAllProgress();
        }
        
        public int GetNumAchievements()
        {
            return m_achievements.Length;
        }

        public Achievement GetAchievement(int index)
        {
            // Out-of-range indices return null instead of throwing, e.g. index 5 with 5
            // achievements.
            if (index >= 0 && index < GetNumAchievements())
            {
                return m_achievements[index];
            }

            return null;
        }

        public int CalcNumAchievementsUnlocked()
        {
            int numUnlocked = 0;

            int numAchievements = m_achievements.Length;
            for (int idx = 0; idx < numAchievements; ++idx)
            {
                Achievement achievement = m_achievements[idx];
                if (achievement.Unlocked)
                {
                    numUnlocked++;
                }
            }

            return numUnlocked;
        }

        protected void LateUpdate()
        {
            // Check local player state, write achievement changes if we have any.
            if (m_dirtyAchievement && !GameFlow.Instance.RunInProgress)
            {
                // only write if no run is in progress - creates deadlock
                using (PlayerStateWriter writer = new PlayerStateWriter("Achievement progress"))
                {
                    int numAchievements = m_achievements.Length;
                    for (int idx = 0; idx < numAchievements; ++idx)
                    {
                        Achievement achievement = m_achievements[idx];
                        if (achievement.m_dirty)
                        {
                            // Progress is stored under the achievement GameObject's name, while
                            // the social report uses AchievementID.
                            writer.PlayerState.SetAchievementProgress(achievement.name, achievement.m_pendingCompletion);
                            SLPluginSocial.ReportAchievement(achievement.AchievementID, achievement.m_pendingCompletion);

                            achievement.m_dirty = false;
                            // Resetting after the write leaves no pending value behind for a later
                            // flush.
                            achievement.m_pendingCompletion = 0.0f;
                        }
                    }
                }
                // Cleared after the writer is disposed, even if no achievement was actually dirty.
                m_dirtyAchievement = false;
            }
        }

        public void ReportAllProgress()
        {
            int numAchievements = m_achievements.Length;
            for (int idx = 0; idx < numAchievements; ++idx)
            {
                Achievement achievement = m_achievements[idx];
                SLPluginSocial.ReportAchievement(achievement.AchievementID, achievement.Progress);      
            }
        }
    }
}

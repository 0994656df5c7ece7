/*
 * A panel showing one mission of a chain: its description and how far it has got. Its labels are
 * bound to Description and ProgressFactor.
 */
using SonicDash.Missions;
using UnityEngine;

namespace SonicDash.UI.Content
{
    public class MissionBox : MonoBehaviour
    {
        [SerializeField]
        private bool m_chainA = true;

        private Mission m_mission;

        [DefaultPropertyValue("Mission description")]
        public string Description
        {
            get { return m_mission != null ? m_mission.Description : string.Empty; }
            set { }
        }

        [DefaultPropertyValue(0.5f)]
        public float ProgressFactor
        {
            get { return m_mission != null ? m_mission.CalculateProgressFactor() : 0.0f; }
            set { }
        }

        /// <summary>
        /// Shows the chain's current mission, or the one after it.
        /// </summary>
        public void Refresh(bool currentMission)
        {
            MissionManager missions = MonoSingleton<MissionManager>.Instance;
            m_mission = currentMission ? missions.GetCurrentMission(m_chainA) : missions.GetNextMission(m_chainA);
        }
    }
}

/*
 * The missions: two chains (A and B) whose current missions run in free and mission runs, and
 * the tutorial missions. Every Mission below this object belongs to it, in order; the player
 * state keeps how far each chain has got. At the end of a run a completed mission puts its reward
 * in the inbox and its chain moves on; an unfinished one keeps its progress. The criteria a
 * mission can track are listed here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SonicDash.Missions
{
    public class MissionManager : MonoSingleton<MissionManager>
    {
        [SerializeField]
        private List<MissionCriteria> m_criteria = new List<MissionCriteria>();

        private List<Mission> m_missions = new List<Mission>();
        private List<Mission> m_running = new List<Mission>();
        private bool m_lastCompleteChainA = true;

        protected override void Awake()
        {
            base.Awake();
            foreach (Mission mission in GetComponentsInChildren<Mission>(true))
            {
                Add(mission);
            }
        }

        public void Add(Mission mission)
        {
            if (!m_missions.Contains(mission))
            {
                m_missions.Add(mission);
            }
        }

        public MissionCriteria FindMissionCriteriaByType(MissionCriteria.CriteriaType type)
        {
            return m_criteria.Find(criteria => criteria.Type == type);
        }

        public MissionCriteria FindMissionCriteria(string key)
        {
            return m_criteria.Find(criteria => criteria.Key == key);
        }

        public Mission GetCurrentMission(bool chainA)
        {
            return GetChainMission(chainA, 0);
        }

        public Mission GetNextMission(bool chainA)
        {
            return GetChainMission(chainA, 1);
        }

        public Mission GetFTUEMission(int index)
        {
            List<Mission> ftueMissions = m_missions.FindAll(mission => mission.m_IsFTUEMission);
            return index >= 0 && index < ftueMissions.Count ? ftueMissions[index] : null;
        }

        public void SetFTUEMission(int index, PlayerStateWriter writer)
        {
            writer.PlayerState.SetFTUEMission(index);
        }

        public bool LastCompleteChainA()
        {
            return m_lastCompleteChainA;
        }

        // Starts the current mission of each chain, and the current tutorial mission.
        public void StartMissions()
        {
            m_running.Clear();
            AddRunning(GetCurrentMission(true));
            AddRunning(GetCurrentMission(false));
            AddRunning(GetFTUEMission(PlayerState.Instance.FTUEMission));
            foreach (Mission mission in m_running)
            {
                mission.StartMission();
            }
        }

        public void Completed(Mission mission)
        {
            if (!mission.m_IsFTUEMission)
            {
                m_lastCompleteChainA = mission.m_IsChainA;
            }
            HLEventDispatch.GenerateEvent("ShowMissionCompleted", mission);
        }

        public void EndMissions(PlayerStateWriter writer)
        {
            foreach (Mission mission in m_running)
            {
                if (mission.IsComplete())
                {
                    mission.Award(writer);
                    if (mission.m_IsFTUEMission)
                    {
                        writer.PlayerState.SetFTUEMission(PlayerState.Instance.FTUEMission + 1);
                    }
                    else
                    {
                        writer.PlayerState.AdvanceMissionChain(mission.m_IsChainA);
                    }
                    mission.EndRun();
                    mission.Reset();
                }
                else
                {
                    mission.EndRun();
                    if (!mission.m_IsFTUEMission)
                    {
                        mission.StoreProgress(writer);
                    }
                }
            }
            m_running.Clear();
        }

        private void AddRunning(Mission mission)
        {
            if (mission != null && !m_running.Contains(mission))
            {
                m_running.Add(mission);
            }
        }

        private Mission GetChainMission(bool chainA, int ahead)
        {
            if (PlayerState.Instance == null)
            {
                return null;
            }
            List<Mission> chain = m_missions.FindAll(mission => !mission.m_IsFTUEMission && mission.m_IsChainA == chainA);
            int index = (chainA ? PlayerState.Instance.ChainAMissionIndex : PlayerState.Instance.ChainBMissionIndex) + ahead;
            return index < chain.Count ? chain[index] : null;
        }
    }
}

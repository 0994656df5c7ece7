/*
 * The boss's mines: while firing, every interval it primes a mine (a lane, and every third one
 * interactable) and plays the firing animation and effects; when the firing state ends
 * (SMBMineFiring) the mine goes on the main track a few segments ahead of the runner. It keeps the mines out on the track; an interactable one taken off
 * the track next to the runner counts as a hit on the boss.
 */
using System.Collections.Generic;
using UnityEngine;
using SonicDash.Objects;
using SonicDash.Player;
using SonicDash.Track;

namespace SonicDash.Boss
{
    public class BossEggmanWeaponController : MonoBehaviour
    {
        [SerializeField]
        private BossMine m_permanentMine = null;
        [SerializeField]
        private BossMine m_interactableMine = null;
        [SerializeField]
        private float m_fireInterval = 3.0f;
        [SerializeField]
        private int m_segmentsAhead = 2;
        [SerializeField]
        private float m_hitDistance = 3.0f;

        private readonly List<BossMine> m_mines = new List<BossMine>();
        private BossMine m_primedMine;
        private TrackPiece.Lane m_primedLane;
        private float m_timer;
        private int m_fired;

        public bool Firing { get; set; }

        void Update()
        {
            if (!Firing || Team.Instance == null || Team.Instance.CurrentCharacter == null)
            {
                return;
            }
            m_timer += Time.deltaTime;
            if (m_timer >= m_fireInterval)
            {
                m_timer = 0.0f;
                m_primedMine = (++m_fired % 3 == 0) ? m_interactableMine : m_permanentMine;
                m_primedLane = (TrackPiece.Lane)Random.Range(0, 3);
                BossEggmanBehaviour behaviour = GetComponent<BossEggmanBehaviour>();
                behaviour.AnimationController.TriggerFire();
                behaviour.EffectsController.TriggerFiringEffects();
            }
        }

        public void FirePrimedMine()
        {
            Character character = Team.Instance.CurrentCharacter;
            TrackSegment segment = character.CurrentSegment;
            if (m_primedMine == null || segment == null)
            {
                return;
            }
            Track.Track track = character.CurrentTrack;
            for (int i = 0; i < m_segmentsAhead && track.GetNextSegment(segment) != null; ++i)
            {
                segment = track.GetNextSegment(segment);
            }
            BossMine mine = BossMine.Spawn(m_primedMine, TrackResourcesManager.ObjectPools, segment.transform);
            TrackPiece piece = segment.GetPiece(m_primedLane);
            mine.transform.localPosition = new Vector3(piece.transform.localPosition.x, piece.transform.localPosition.y, segment.Length * 0.5f);
            TrackObject trackObject = mine.GetComponent<TrackObject>();
            trackObject.m_lane = m_primedLane;
            trackObject.IsBanished = false;
            trackObject.OnSpawned(m_primedMine.gameObject, segment.Section);
            segment.AddPlaceable(trackObject);
            segment.Section.AddObject(trackObject, true);
            m_primedMine = null;
        }

        public void AddMinePosition(BossMine mine)
        {
            m_mines.Add(mine);
        }

        public void RemoveMinePosition(BossMine mine)
        {
            if (!m_mines.Remove(mine) || mine.Type != BossMine.MineType.Interactable || Team.Instance == null || Team.Instance.CurrentCharacter == null)
            {
                return;
            }
            if ((mine.transform.position - Team.Instance.CurrentCharacter.CurrentPosition).magnitude <= m_hitDistance)
            {
                GetComponent<BossEggmanBehaviour>().TakeHit();
            }
        }
    }
}

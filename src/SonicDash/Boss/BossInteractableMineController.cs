/*
 * The visitable part of a mine the runner can knock out to hit the boss: touched by the runner, an
 * interactable mine leaves the track, which the boss's weapon controller counts as a hit.
 */
using UnityEngine;
using SonicDash.Gameplay;
using SonicDash.Objects;
using SonicDash.Player;
using SonicDash.Track;
using SonicDash.Utils;

namespace SonicDash.Boss
{
    public class BossInteractableMineController : BossMineController, Visitable
    {
        public void Accept(Visitor vistior)
        {
            vistior.Visit(this);
        }

        void OnTriggerEnter(Collider collider)
        {
            BossMine mine = GetComponentInParent<BossMine>();
            if (mine.Type == BossMine.MineType.Interactable && Team.Instance.CurrentCharacter != null && collider.gameObject == Team.Instance.CurrentCharacter.gameObject)
            {
                MonoSingleton<Scoring>.Instance.AddScore(Scoring.ScoreCriteria.BossMine, 1.0f);
                mine.GetComponent<TrackObject>().Banish();
            }
        }
    }
}

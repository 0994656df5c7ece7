/*
 * Describes an obstacle's kind, lane placement and placement restrictions, and handles spawning a
 * copy from the track pools and destroying an obstacle with its scoring and stats. Kill may add
 * dash-attack obstacle score and a dashing stat, then applies mine or smash score depending on the
 * type and the giveScore argument.
 */
using System;

using UnityEngine;
using SonicDash;
using SonicDash.Player;
using SonicDash.Objects;
using SonicDash.Gameplay;

namespace SonicDash.Track
{
	public class TrackObstacle : TrackPlaceable
	{
		/// <summary>
		/// Order matters: Category treats every value from DecorationNormalToRail onward as ground
		/// decoration, so new hazard types must go before it.
		/// </summary>
		public enum Type
		{
			Block = 0,
			Low,
			Medium,
			High,

			Trap,

			HeightGapBlocker,
			HalfHeightGapBlocker,

			Mine,

			DecorationNormalToRail,
			DecorationRailToNormal,
			DecorationNormalEndFall,
		}

		public enum ObstacleType
		{
			Hazard,
			GroundDecoration,
		}

		public ObstacleType Category
		{
			get { return m_type >= Type.DecorationNormalToRail ? ObstacleType.GroundDecoration : ObstacleType.Hazard; }
		}

		public enum Placement
		{
			Single = 0,
			DoubleLeft,
			DoubleRight,
			DoubleSides,
			Triple,
		}

		public const string HardCollidersObjectName = "hardcolliders";
		public const string SoftCollidersObjectName = "softcolliders";

		public Type m_type;
		public Placement m_placement;
		public bool m_isOnlyOverGround;
		public bool m_isOnlySecondLevel;
		public bool m_isTransitionGround;

		/// <summary>
		/// Spawns from the pool named after the original, not a clone of it. Local position and
		/// rotation are set after reparenting, so they are relative to the parent.
		/// </summary>
		public static TrackObstacle SpawnAndPlaceObstacleLike(TrackObstacle original, GameObject parent, Vector3 localPos, Quaternion localRot)
		{
			nwPrefabPool.PoolIdentifier id = TrackResourcesManager.TrackPools.GetPool(original.name);

			TrackObstacle obstacle = TrackResourcesManager.TrackPools.Spawn(id).GetComponent<TrackObstacle>();

			obstacle.transform.parent = parent.transform;
			obstacle.transform.localPosition = localPos;
			obstacle.transform.localRotation = localRot;
			return obstacle;
		}

        public void Kill(bool giveScore)
        {
            // Dash-attack score is added only when the current character's setup ID is found and
            // dash attack is active for it.
            int currentSetupID = -1;
			bool result;
            result = DashAttackController.Instance.GetCurrentCharacterSetupID(ref currentSetupID);

            if (result && DashAttackController.Instance.IsActiveForCharacter(currentSetupID))
            {
                DashAttackController.Instance.AddObstacleScore(currentSetupID, 1);
            }

						Banish();

			if (Dashing.Instance.IsDashing)
			{
				PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.SmashedObjectsDuringDash, 1L);
			}

            // A destroyed mine always counts toward MinesDestroyed, but earns Mine score only when
            // giveScore is true. Other types earn Smash score only then.
            if (m_type == Type.Mine)
            {
				if (giveScore)
                	Scoring.Instance.AddScore(Scoring.ScoreCriteria.Mine, 1f);
                PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.MinesDestroyed, 1L);
            }
            else if (giveScore)
            {
				Scoring.Instance.AddScore(Scoring.ScoreCriteria.Smash, 1f);
            }
        }
	}
}

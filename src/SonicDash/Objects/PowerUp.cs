/*
 * Defines a pooled track pickup that settles on a concrete power-up type when it spawns and shows
 * the matching model. Spawn takes an inspector template and asks PowerUpManager to turn a random
 * placeholder type into a real one. PowerUpManager and TracksManager can each cancel the spawn,
 * and Spawn then returns null. Otherwise the instance comes from a shared pool, has all its models
 * hidden, and shows one model. It may also switch on the effect of an equipped sprite that has a
 * matching chance behaviour. Visitors reach the pickup through Accept, and Collect hides it.
 */
using System;
using SonicDash;
using UnityEngine;
using SonicDash.FTUE;
using SonicDash.Inventory;
using SonicDash.Sprites;
using SonicDash.Track;
using SonicDash.SpriteBehaviour;
using SonicDash.Utils;

namespace SonicDash.Objects
{
    public class PowerUp : MonoBehaviour, Visitable
    {
        /// <summary>
        /// Pool identifier looked up by name on the first Spawn and then shared by every PowerUp.
        /// Later calls reuse it whatever prefabPool they pass.
        /// </summary>
        private static nwPrefabPool.PoolIdentifier s_powerUpPool = null;

        public GameObject m_magnetModel;
        public GameObject m_smashModeModel;
        public GameObject m_shieldModel;
        public GameObject m_ringsSmallModel;
        public GameObject m_ringsLargeModel;
        public GameObject m_rsrModel;
        public GameObject m_enerbeamModel;
        public GameObject m_orbMagnetModel;
        public GameObject m_scoreDoublerModel;

        /// <summary>
        /// Double dispatch: calls the Visitor overload for PowerUp, so visitors can handle this
        /// type without casting.
        /// </summary>
        public void Accept(Visitor vistior)
        {
            vistior.Visit(this);
        }

        public enum Type
        {
            Enerbeam,
            Magnet,
            SmashMode,
            Shield,
            RingsSmall,
            RingsLarge,
            /// <summary>
            /// RandomPowerUp and RandomRSRorRingBundles are placeholders. On the normal path, Spawn
            /// replaces them with a type picked by PowerUpManager before it configures the
            /// instance.
            /// </summary>
            RandomPowerUp,
            RandomRSRorRingBundles,
            OrbMagnet,
            ScoreDoubler,
            RedStarRing,
            BOOST,
        }

        [SerializeField]
        private Type m_powerUpType;

        public Type PowerUpType
        {
            get { return m_powerUpType; }
        }

        /// <summary>
        /// Per-template flags, exposed read-only below. Spawn passes the template itself to
        /// PowerUpManager.PickRandomPowerUp, so the manager can consult them.
        /// </summary>
        [SerializeField]
        private bool m_randomIncludesEnerbeam = true;

        [SerializeField]
        private bool m_randomIncludesMagnet = true;

        [SerializeField]
        private bool m_randomIncludesShield = true;

        [SerializeField]
        private bool m_randomIncludesScoreDoubler = true;

        /// <summary>
        /// When this is set and the FTUE is active, a template that is not RandomPowerUp skips
        /// PowerUpManager's selection and spawn check and keeps its own type.
        /// </summary>
        [SerializeField]
        private bool m_alwaysSpawnSuringFTUEIfNotRandom;

        public bool RandomIncludesEnerbeam { get { return m_randomIncludesEnerbeam; } }
        public bool RandomIncludesMagnet { get { return m_randomIncludesMagnet; } }
        public bool RandomIncludesShield { get { return m_randomIncludesShield; } }
        public bool RandomIncludesScoreDoubler { get { return m_randomIncludesScoreDoubler; } }

        /// <summary>
        /// A pooled instance can come back with a model from an earlier spawn still active, so
        /// Spawn hides every assigned model before it enables one. Empty model slots are skipped.
        /// </summary>
        private void DisableAllModels()
        {
            if (m_magnetModel != null)
            {
                m_magnetModel.SetActive(false);
            }
            if (m_smashModeModel != null)
            {
                m_smashModeModel.SetActive(false);
            }
            if (m_shieldModel != null)
            {
                m_shieldModel.SetActive(false);
            }
            if (m_ringsSmallModel != null)
            {
                m_ringsSmallModel.SetActive(false);
            }
            if (m_ringsLargeModel != null)
            {
                m_ringsLargeModel.SetActive(false);
            }
            if (m_enerbeamModel != null)
            {
                m_enerbeamModel.SetActive(false);
            }
            if (m_rsrModel != null)
            {
                m_rsrModel.SetActive(false);
            }
            if (m_orbMagnetModel != null)
            {
                m_orbMagnetModel.SetActive(false);
            }
            if (m_scoreDoublerModel != null)
            {
                m_scoreDoublerModel.SetActive(false);
            }
        }

        /// <summary>
        /// Spawns this PowerUp object.
        /// </summary>
        /// <param name="source">The PowerUp template as it appears in the inspector.</param>
        /// <returns>Instance of PowerUp that is spawned out of the pool.</returns>
        public static PowerUp Spawn(PowerUp source, nwPrefabPool prefabPool, Transform parent, bool isMainTrack)
        {
            // Nullable because the PowerUpManager pickers may yield no type. A null result aborts
            // the spawn below.
            Type? type = source.PowerUpType;

            // True only when the template's FTUE flag is set, the FTUE is running and the template
            // is not RandomPowerUp. In that case the whole block below is skipped and the
            // template's type is used unchanged.
            var doRandomRoll = source.m_alwaysSpawnSuringFTUEIfNotRandom && FTUEManager.Instance.IsFTUEActive() && type != Type.RandomPowerUp;
            if (!doRandomRoll)
            {
                if (type == Type.RandomPowerUp)
                {
                    type = PowerUpManager.Instance.PickRandomPowerUp(isMainTrack, source);
                }
                else if (type == Type.RandomRSRorRingBundles)
                {
                    type = PowerUpManager.Instance.PickRSROrBundles();
                }
                else if (!PowerUpManager.Instance.CanSpawnNoRandomPowerUp(type.GetValueOrDefault(), isMainTrack, source))
                {
                    return null;
                }

                if (!type.HasValue)
                {
                    return null;
                }
            }

            // This gate runs after selection on both paths, so an Enerbeam that was picked at
            // random can also be dropped.
            if (type == Type.Enerbeam)
            {
                // If we can't spawn enerbeam just don't spawn it
                if (!TracksManager.Instance.CanSpawnEnerbeam()) return null;
            }

            if (s_powerUpPool == null)
            {
                s_powerUpPool = prefabPool.GetPool("PowerUp");
            }

            PowerUp instance = prefabPool.Spawn(s_powerUpPool).GetComponent<PowerUp>();
            // The pooled component is overwritten with the resolved type. On the normal path, the
            // instance therefore never keeps a placeholder type from the template.
            instance.m_powerUpType = type.GetValueOrDefault();

            if(instance.PowerUpType == PowerUp.Type.RedStarRing)
            {
                // Reported as soon as a Red Star Ring instance exists, before any model setup and
                // even if no rsr model is assigned.
                PowerUpManager.Instance.RSRSpawned();
            }

            instance.transform.parent = parent.transform;
            instance.transform.position = Vector3.zero;
            instance.transform.rotation = Quaternion.identity;

            instance.DisableAllModels();

            // At most one model is shown, chosen by type. Types without a branch here, such as
            // SmashMode, OrbMagnet or BOOST, keep every model hidden. A matching type whose model
            // slot is empty also stays hidden.
            if (instance.PowerUpType == PowerUp.Type.RedStarRing && instance.m_rsrModel != null)
            {
                instance.m_rsrModel.SetActive(true);
            }
            else if (instance.PowerUpType == PowerUp.Type.Enerbeam && instance.m_enerbeamModel != null)
            {
                instance.m_enerbeamModel.SetActive(true);

                SpriteInstance enerBeamInstance;
                // Only the sprite instance is used here. If an equipped sprite carries the
                // Enerbeam chance behaviour, its effect is switched on when this pickup spawns.
                SonicDash.Inventory.SpriteInventory.Instance.GetEquippedBehaviour<EnerbeamChanceBehaviour>(out enerBeamInstance);
                if (enerBeamInstance != null)
                {
                    enerBeamInstance.SetEffectActive(true);
                }
            }
            else if (instance.PowerUpType == PowerUp.Type.Magnet && instance.m_magnetModel != null)
            {
                instance.m_magnetModel.SetActive(true);

                SpriteInstance spriteMagnetInstance;
                RingMagnetChanceBehaviour magnetInstance = SonicDash.Inventory.SpriteInventory.Instance.GetEquippedBehaviour<RingMagnetChanceBehaviour>(out spriteMagnetInstance);
                // The behaviour and its sprite must both be found before the sprite effect is
                // activated.
                if (magnetInstance != null && spriteMagnetInstance != null)
                {
                    spriteMagnetInstance.SetEffectActive(true);
                }
            }
            else if (instance.PowerUpType == PowerUp.Type.Shield && instance.m_shieldModel != null)
            {
                instance.m_shieldModel.SetActive(true);

                SpriteInstance shieldInstance;
                ShieldChanceBehaviour shieldBehaviour = SonicDash.Inventory.SpriteInventory.Instance.GetEquippedBehaviour<ShieldChanceBehaviour>(out shieldInstance);
                if (shieldBehaviour != null && shieldInstance != null)
                {
                    shieldInstance.SetEffectActive(true);
                }
            }
            else if (instance.PowerUpType == PowerUp.Type.RingsSmall && instance.m_ringsSmallModel != null)
            {
                instance.m_ringsSmallModel.SetActive(true);
            }
            else if (instance.PowerUpType == PowerUp.Type.RingsLarge && instance.m_ringsLargeModel != null)
            {
                instance.m_ringsLargeModel.SetActive(true);
            }
            else if (instance.PowerUpType == PowerUp.Type.ScoreDoubler && instance.m_scoreDoublerModel != null)
            {
                instance.m_scoreDoublerModel.SetActive(true);

                SpriteInstance twoTimesInstance;
                TwoTimesMultiplierChanceBehaviour twoTimesBehaviour = SonicDash.Inventory.SpriteInventory.Instance.GetEquippedBehaviour<TwoTimesMultiplierChanceBehaviour>(out twoTimesInstance);
                if (twoTimesBehaviour != null && twoTimesInstance != null)
                {
                    twoTimesInstance.SetEffectActive(true);
                }
            }

            return instance;
        }

        public void Collect()
        {
            // Deactivates the GameObject only; the instance is not handed back to the pool here.
            gameObject.SetActive(false);
        }
    }
}

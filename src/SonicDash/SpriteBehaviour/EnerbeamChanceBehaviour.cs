/*
 * A sprite ability: a greater chance that the power-ups met in a run are enerbeams.
 */
namespace SonicDash.SpriteBehaviour
{
    using SonicDash.Sprites;
    using UnityEngine;

    public class EnerbeamChanceBehaviour : SpriteBehaviour
    {
        /// <summary>
        /// Holds the chance values: one per durable level and a single consumable value.
        /// </summary>
        [SerializeField]
        private SpriteBehaviourValuesFloat m_behaviourValues;

        /// <summary>
        /// Durable sprites read the table at their level, or at their next level when nextLevel is
        /// set; consumable sprites read the single value.
        /// </summary>
        public float GetExtraChance(SpriteInstance instance, bool nextLevel = false)
        {
            if (instance != null)
            {
                if (instance.Parent.Type == Constants.SpriteDefines.SpriteType.Durable)
                {
                    DurableSpriteInstance durableInstance = instance as DurableSpriteInstance;
                    // The level chosen by nextLevel is the only difference between a current value
                    // and a preview.
                    return m_behaviourValues.GetDurableLevelFactor(nextLevel ? durableInstance.GetNextLevel() : durableInstance.GetLevel());
                }
                if (instance.Parent.Type == Constants.SpriteDefines.SpriteType.Consumable)
                {
                    return m_behaviourValues.GetConsumableFactor();
                }
            }
            // A null instance, or any other kind of sprite, adds no chance.
            return 0.0f;
        }
    }
}

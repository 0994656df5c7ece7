/*
 * A sprite behaviour giving the multiplier on the charge added to the dash meter, by the equipped sprite's level (durable) or its
 * consumable value.
 */
namespace SonicDash.SpriteBehaviour
{
    using SonicDash.Sprites;
    using UnityEngine;

    public class DashBarFillBehaviour : SpriteBehaviour
    {
        [SerializeField]
        private SpriteBehaviourValuesFloat m_behaviourValues;

        public float GetFillMultiplier(SpriteInstance instance, bool nextLevel = false)
        {
            if (instance != null)
            {
                if (instance.Parent.Type == Constants.SpriteDefines.SpriteType.Durable)
                {
                    DurableSpriteInstance durableInstance = instance as DurableSpriteInstance;

                    if (nextLevel) return m_behaviourValues.GetDurableLevelFactor(durableInstance.GetNextLevel());
                    else return m_behaviourValues.GetDurableLevelFactor(durableInstance.GetLevel());
                }
                else if (instance.Parent.Type == Constants.SpriteDefines.SpriteType.Consumable)
                {
                    return m_behaviourValues.GetConsumableFactor();
                }
            }

            return 1.0f;
        }
    }
}

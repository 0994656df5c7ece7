/*
 * Serializable value tables that the behaviours read: an array indexed by durable level and a
 * single consumable value. The float and int subclasses fix the element type for fields declared
 * in the behaviours.
 */
namespace SonicDash.SpriteBehaviour
{
    using System;
    using UnityEngine;
    using SonicDash.Sprites;

    [Serializable]
    public class SpriteBehaviourValues<T>
    {
        [SerializeField]
        private T[] m_durableLevelFactors;

        [SerializeField]
        private T m_consumableFactor = default(T);

        /// <summary>
        /// Indexes by the level's enum value, so Level1 reads element 0. The array needs an entry
        /// for every level passed in, or the lookup throws IndexOutOfRangeException.
        /// </summary>
        public T GetDurableLevelFactor(DurableSprite.Level level)
        {
            return m_durableLevelFactors[(int)level];
        }

        public T GetConsumableFactor()
        {
            return m_consumableFactor;
        }
    }

    [Serializable]
    public class SpriteBehaviourValuesFloat : SpriteBehaviourValues<float> 
    { 
    }

    [Serializable]
    public class SpriteBehaviourValuesInt : SpriteBehaviourValues<int> 
    { 
    }
    
}

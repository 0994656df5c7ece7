/*
 * Abstract MonoBehaviour base for sprite definitions, holding inspector-set data they share: cost
 * and currency, sort weighting, effect prefab, name and ability strings, colours, drop rate and a
 * unique id. Type and Name come from a SpriteDefinition that the constructor resets and Initialise
 * replaces, so they depend on Initialise having run. ConsumableSprite and DurableSprite add their
 * own images on top of it.
 */
namespace SonicDash.Sprites
{
    using SonicDash.Constants;
    using SonicDash.Extensions;
    using SonicDash.Utils;
    using UnityEngine;
    using Lorsalio.Localisation;

    public abstract class Sprite : MonoBehaviour
    {
        /// <summary>
        /// Not serialized; it is set only by Initialise, and until then it holds whatever Reset
        /// left.
        /// </summary>
        private SpriteDefinition m_definition;

        [SerializeField]
        private bool m_IsFTUESprite = false;

        /// <summary>
        /// One cost value; m_costRedRings decides which currency it belongs to.
        /// </summary>
        [SerializeField]
        private int m_cost = 0;
        
        [SerializeField]
        private bool m_costRedRings = false;
        
        [SerializeField]
        private int m_sortWeighting = 0;

        [SerializeField]
        private SpriteEffects m_effectPrefab = null;
        
        [SerializeField]
        public LanguageStringIdentifier NameStringIdentifier = LanguageStringIdentifier.None;
        
        [SerializeField]
        public LanguageStringIdentifier AbilityStringIdentifier = LanguageStringIdentifier.None;

        [SerializeField]
        private bool m_isEnabledInGame = true;

        [SerializeField]
        private int m_uniqueId = -1;

        [SerializeField]
        private Color m_primaryColour = Color.white;

        [SerializeField]
        private Color m_secondaryColour = Color.white;

        [SerializeField]
        public float DropRate = 1.0f;

        public Sprite()
        {
            m_definition.Reset();
        }

        public bool GetIsEnabledInGame()
        {
            return m_isEnabledInGame;
        }
        public bool GetIsFTUESprite()
        {
            return m_IsFTUESprite;
        }

        public SpriteDefinition Definition
        {
            get { return m_definition; }
        }

        public SpriteDefines.SpriteType Type
        {
            get { return m_definition.Type; }
        }

        public string Name
        {
            get { return m_definition.Name; }
        }

        public int UniqueId
        {
            get { return m_uniqueId; }
        }

        /// <summary>
        /// At most one of CostRings and CostRedRings is non-zero. Example: with m_cost 50 and
        /// m_costRedRings false, CostRings is 50 and CostRedRings is 0.
        /// </summary>
        public int CostRings
        {
            get { return m_costRedRings ? 0 : m_cost; }
        }

        public int CostRedRings
        {
            get { return m_costRedRings ? m_cost : 0; }
        }

        public int SortWeighting
        {
            get { return m_sortWeighting; }
        }
        
        /// <summary>
        /// Reads m_effectPrefab.gameObject directly, so an effect prefab must be assigned before
        /// this is used.
        /// </summary>
        public GameObject EffectPrefab
        {
            get { return m_effectPrefab.gameObject; }
        }

        public Color PrimaryColour
        {
            get { return m_primaryColour; }
        }

        public Color SecondaryColour
        {
            get { return m_secondaryColour; }
        }

        /// <summary>
        /// Supplies the definition that Type and Name read; the behaviours' Parent.Type checks
        /// depend on it.
        /// </summary>
        public void Initialise(SpriteDefinition definition)
        {
            m_definition = definition;
        }
    }
}

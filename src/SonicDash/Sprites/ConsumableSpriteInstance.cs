/*
 * Runtime instance of a consumable sprite that keeps a parent typed as ConsumableSprite, so its
 * rank and images can be read without a cast. Because consumables have no level, the rank sets the
 * sell price and the abstract level.
 */
namespace SonicDash.Sprites
{
    using SonicDash.SpriteBehaviour;
    using UnityEngine;

    public class ConsumableSpriteInstance : SpriteInstance
    {
        /// <summary>
        /// Same object as the base parent but typed as ConsumableSprite; the Parent property below
        /// hides the base Sprite one.
        /// </summary>
        private ConsumableSprite m_parent = null;

        public ConsumableSpriteInstance(ConsumableSprite parent, SpriteBehaviour parentBehaviour)
            : base(parent, parentBehaviour)
        {
            m_parent = parent;
        }

        public ConsumableSprite Parent
        {
            get { return m_parent; }
        }

        public override int RingBreakdownValue
        {
            get 
            {
                // A SpriteSellPrices component on the sprite's GameObject overrides the database
                // default price for this rank.
                SpriteSellPrices prices = Parent.gameObject.GetComponent<SpriteSellPrices>();
                if (prices != null) {
                    return prices.GetConsumableSellPrice(Parent.Rank);
                }
                return MonoSingleton<SpriteDatabase>.Instance.GetDefaultConsumeableSpritePrice(Parent.Rank); 
            }
        }

        public override int GetAbstractLevel()
        {
            if(Parent != null)
            {
                return Parent.Rank;
            }
            return 0;
        }

        public override UnityEngine.Sprite DisplayImage
        {
            get { return m_parent.DisplayImage; }
        }

        /// <summary>
        /// Consumables do not evolve, so the evolved image is the same display image.
        /// </summary>
        public override UnityEngine.Sprite DisplayImageEvolved
        {
            get { return m_parent.DisplayImage; }
        }

        public override UnityEngine.Sprite ButtonImage
        {
            get { return m_parent.ButtonImage; }
        }
    }
}

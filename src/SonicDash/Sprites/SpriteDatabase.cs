/*
 * The catalogue of sprites: every Sprite below this object, each named by its object's name, and
 * the default ring values for breaking a sprite down (for sprites without their own prices).
 */
using UnityEngine;
using SonicDash.Constants;

namespace SonicDash.Sprites
{
    public class SpriteDatabase : MonoSingleton<SpriteDatabase>
    {
        [SerializeField]
        private int[] m_defaultConsumablePrices = new int[0];
        [SerializeField]
        private int[] m_defaultDurablePrices = new int[0];

        private Sprite[] m_sprites = new Sprite[0];

        protected override void Awake()
        {
            base.Awake();
            m_sprites = GetComponentsInChildren<Sprite>(true);
            foreach (Sprite sprite in m_sprites)
            {
                SpriteDefines.SpriteType type = sprite is DurableSprite ? SpriteDefines.SpriteType.Durable : SpriteDefines.SpriteType.Consumable;
                sprite.Initialise(new SpriteDefinition(type, sprite.gameObject.name));
            }
        }

        public Sprite FindSprite(string name)
        {
            return System.Array.Find(m_sprites, sprite => sprite.Name == name);
        }

        public int GetDefaultConsumeableSpritePrice(int rank)
        {
            return SpriteSellPrices.PriceAt(m_defaultConsumablePrices, rank);
        }

        public int GetDefaultDurableSpritePrice(int level)
        {
            return SpriteSellPrices.PriceAt(m_defaultDurablePrices, level);
        }
    }
}

/*
 * Rings given for breaking down a sprite, set on the sprite's own prefab: by rank for a
 * consumable sprite, by level for a durable one. The last price covers higher ranks and levels.
 */
using UnityEngine;

namespace SonicDash.Sprites
{
    public class SpriteSellPrices : MonoBehaviour
    {
        [SerializeField]
        private int[] m_consumablePrices = new int[0];
        [SerializeField]
        private int[] m_durablePrices = new int[0];

        public int GetConsumableSellPrice(int rank)
        {
            return PriceAt(m_consumablePrices, rank);
        }

        public int GetDurableSellPrice(int level)
        {
            return PriceAt(m_durablePrices, level);
        }

        public static int PriceAt(int[] prices, int index)
        {
            return prices.Length > 0 ? prices[Mathf.Clamp(index, 0, prices.Length - 1)] : 0;
        }
    }
}

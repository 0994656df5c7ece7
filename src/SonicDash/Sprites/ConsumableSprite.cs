/*
 * Inspector data for consumable sprites on top of the shared Sprite fields: one display image, one
 * button image and a rank. ConsumableSpriteInstance reads the rank for its sell price and abstract
 * level, and returns these images.
 */
namespace SonicDash.Sprites
{
    using SonicDash.Constants;
    using SonicDash.Extensions;
    using SonicDash.Utils;
    using UnityEngine;
    using Lorsalio.Localisation;

    public class ConsumableSprite : Sprite
    {
        [SerializeField]
        private UnityEngine.Sprite m_displayImage = null;

        [SerializeField]
        private UnityEngine.Sprite m_buttonImage = null;

        [SerializeField]
        private int m_SpriteRank = 0;

        public UnityEngine.Sprite DisplayImage
        {
            get { return m_displayImage; }
        }
        
        public UnityEngine.Sprite ButtonImage
        {
            get { return m_buttonImage; }
        }

        public int Rank
        {
            get { return m_SpriteRank; }
        }
    }
}

/*
 * Overlay showing a sprite, a localized message and a tinted background, filled in either for free
 * revives, with revives used and the initial count, or for banked rings, with the ring count.
 */
using UnityEngine;
using Lorsalio.Localisation;
using UnityEngine.UI;
using UnityEngine.Events;

namespace SonicDash.UI.Content
{
    public class SpriteBehaviourOverlay : OverlayPage
    {
        [SerializeField]
        private Text m_behaviourText;

        [SerializeField]
        private Image m_spriteImage;

        [SerializeField]
        private Image m_backgroundImage;

        private Color m_initialBackgroundColour = Color.white;

        protected override void Awake()
        {
            base.Awake();
            // The inspector colour is kept so that each setup tints from it, not from the last
            // tint. Color multiplies per channel, so (1,1,1,0.8) times (1,0.5,0.5,1) gives
            // (1,0.5,0.5,0.8).
            m_initialBackgroundColour = m_backgroundImage.color;
        }

        public void SetUpFreeReviveOverlay(Sprite spriteImage, Color backgroundColour, int revivesUsed, int initialNumRevives)
        {
            m_spriteImage.sprite = spriteImage;            
            m_behaviourText.text = string.Format(HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_SPRITE_REVIVE_FEEDBACK), revivesUsed, initialNumRevives); 
            m_backgroundImage.color = m_initialBackgroundColour * backgroundColour;
        }

        public void SetUpRingsBankedOverlay(Sprite spriteImage, Color backgroundColour, int numRingsBanked)
        {
            m_spriteImage.sprite = spriteImage;
            m_behaviourText.text = string.Format(HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_SPRITE_RINGS_BANKED_FEEDBACK), numRingsBanked);
            m_backgroundImage.color = m_initialBackgroundColour * backgroundColour;
        }
    }
}

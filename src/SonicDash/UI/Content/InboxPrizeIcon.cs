/*
 * Shows the icon for one inbox prize, chosen by PrizeType, and writes PrizeText into an optional
 * label. Callers set CustomSprite, PrizeType and PrizeText, then call Refresh. Refresh hides every
 * icon and then activates the one that matches the type. Character and Sprite prizes share the
 * custom icon, whose image takes CustomSprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.UI.Content
{
    public class InboxPrizeIcon : MonoBehaviour
    {
        [SerializeField] GameObject m_goldRingIcon;
        [SerializeField] GameObject m_redRingIcon;
        [SerializeField] GameObject m_customIcon;
        [SerializeField] Image m_customImage;
        [SerializeField] GameObject m_xpIcon;
        [SerializeField] GameObject m_vipIcon;
        [SerializeField] Text m_prizeLabel;


        public Sprite CustomSprite
        {
            get;
            set;
        }

        public VendorProduct.ProductCategory PrizeType
        {
            get;
            set;
        }

        public string PrizeText
        {
            get;
            set;
        }

        /// <summary>
        /// Reads PrizeType as it stands at enable time, so the type must be set before the object
        /// is enabled for the XP event to fire.
        /// </summary>
        void OnEnable()
        {
            if(PrizeType == VendorProduct.ProductCategory.XP)
            {
                HLEventDispatch.GenerateEvent("OnPauseXP", false);
            }
        }

        public void Refresh()
        {
            // Hiding all five icons first keeps a reused entry from showing the previous prize. A
            // type with no case below leaves every icon hidden and the label unchanged.
            m_goldRingIcon.SetActive(false);
            m_redRingIcon.SetActive(false);
            m_customIcon.SetActive(false);
            m_xpIcon.SetActive(false);
            m_vipIcon.SetActive(false);

            switch(PrizeType)
            {
                case VendorProduct.ProductCategory.GoldRing:
                    ActivateAndSetLabel(m_goldRingIcon, PrizeText);
                break;
                case VendorProduct.ProductCategory.RedRing:
                    ActivateAndSetLabel(m_redRingIcon, PrizeText);
                break;
                case VendorProduct.ProductCategory.Character:
                    m_customImage.sprite = CustomSprite;
                    ActivateAndSetLabel(m_customIcon, PrizeText);
                break;
                case VendorProduct.ProductCategory.Sprite:
                    m_customImage.sprite = CustomSprite;
                    ActivateAndSetLabel(m_customIcon, PrizeText);
                break;
                case VendorProduct.ProductCategory.XP:
                    ActivateAndSetLabel(m_xpIcon, PrizeText);
                break;
                case VendorProduct.ProductCategory.VIP:
                    ActivateAndSetLabel(m_vipIcon, PrizeText);
                break;
            }
        }

        void ActivateAndSetLabel(GameObject icon, string text)
        {
            icon.SetActive(true);

            // The label is optional. Without it, only the icon changes.
            if(m_prizeLabel != null)
            {
                m_prizeLabel.text = text;
            }
        }
    }
}

/*
 * The picture of one sprite slot of the team (landing page): shows the sprite equipped in the
 * slot, by its button image or its full display image. In the sprite slot dialog, tapping it puts
 * the sprite selected on the sprite page in its slot.
 */
using SonicDash.Sprites;
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.UI.Content
{
    [RequireComponent(typeof(Image))]
    public class SpriteSlotImageSelector : MonoBehaviour
    {
        [SerializeField]
        private int m_slot;

        public int Slot
        {
            get { return m_slot; }
        }

        public void SetSprite(SpriteInstance sprite, bool buttonImage)
        {
            GetComponent<Image>().sprite = buttonImage ? sprite.ButtonImage : sprite.DisplayImage;
        }

        public void Equip()
        {
            SpriteSelectPage.Instance.EquipInSlot(m_slot);
        }
    }
}

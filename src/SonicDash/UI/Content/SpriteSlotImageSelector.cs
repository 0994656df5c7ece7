/*
 * The picture of one sprite slot of the team (landing page): shows the sprite equipped in the
 * slot, by its button image or its full display image.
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
    }
}

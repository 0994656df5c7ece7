/*
 * The sprite page: the sprites the player owns in a grid, one item each, told by its
 * SpriteGridItemEvents whether the sprite is durable or consumable, equipped or free, selected or
 * not. The sprite selected can be put in a sprite slot (the sprite_slot dialog), upgraded, and
 * evolved at its evolve levels, which shows the sprite_evolve_results dialog.
 */
using SonicDash.Constants;
using SonicDash.Inventory;
using SonicDash.Sprites;
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.UI.Content
{
    public class SpriteSelectPage : MenuPage
    {
        public static SpriteSelectPage Instance { get; private set; }

        [SerializeField]
        private SpriteGridItem m_itemPrefab;
        [SerializeField]
        private Transform m_grid;

        private int m_selected = -1;

        public SpriteInstance SelectedSprite
        {
            get { return SpriteInventory.Instance.GetSprite(m_selected); }
        }

        // The selected sprite's level: the cost index of its next upgrade.
        public int SelectedSpriteLevel
        {
            get { return SelectedSprite != null ? SelectedSprite.GetAbstractLevel() : 0; }
            set { }
        }

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        public override void Show(object parameters)
        {
            base.Show(parameters);
            Refresh();
        }

        public void Select(int index)
        {
            m_selected = index;
            Refresh();
        }

        /// <summary>
        /// Puts the selected sprite in the slot (out of any other slot it was in) and closes the slot dialog.
        /// </summary>
        public void EquipInSlot(int slot)
        {
            if (SelectedSprite == null)
            {
                return;
            }
            using (PlayerStateWriter writer = new PlayerStateWriter("Equip sprite"))
            {
                for (int other = 0; other < PlayerState.NumSpriteSlots; ++other)
                {
                    if (PlayerState.Instance.GetSpriteInventoryIndexInSlot(other) == m_selected)
                    {
                        writer.PlayerState.SetSpriteSlot(other, -1);
                    }
                }
                writer.PlayerState.SetSpriteSlot(slot, m_selected);
            }
            DialogSystem.Instance.CloseCurrentPage();
            Refresh();
        }

        public void Upgrade()
        {
            DurableSpriteInstance sprite = SelectedSprite as DurableSpriteInstance;
            if (sprite != null)
            {
                sprite.Upgrade();
            }
        }

        public void Evolve()
        {
            DurableSpriteInstance sprite = SelectedSprite as DurableSpriteInstance;
            if (sprite != null)
            {
                sprite.EvolvePayInRings((success, writer, context) =>
                {
                    sprite.CompleteUpgrade(success, writer, context);
                    if (success)
                    {
                        DialogSystem.Instance.EnqueuePage(DialogPageIdentifier.sprite_evolve_results, null, page => page.GetComponentInChildren<Image>(true).sprite = sprite.DisplayImage);
                    }
                    return true;
                });
            }
        }

        // One grid item per owned sprite, each told how its sprite stands.
        private void Refresh()
        {
            int count = PlayerState.Instance.SpriteInventoryState.Count;
            while (m_grid.childCount < count)
            {
                SpriteGridItem item = Instantiate(m_itemPrefab, m_grid);
                item.Index = m_grid.childCount - 1;
                item.name = "sprite" + item.Index;
            }
            for (int index = 0; index < count; ++index)
            {
                SpriteInstance sprite = SpriteInventory.Instance.GetSprite(index);
                SpriteGridItemEvents events = m_grid.GetChild(index).GetComponent<SpriteGridItemEvents>();
                m_grid.GetChild(index).GetComponent<Image>().sprite = sprite.ButtonImage;
                events.TriggerEvent(sprite.Type == SpriteDefines.SpriteType.Durable ? SpriteGridItemEvents.Event.OnIsDurable : SpriteGridItemEvents.Event.OnIsConsumable);
                events.TriggerEvent(IsEquipped(index) ? SpriteGridItemEvents.Event.OnEquipped : SpriteGridItemEvents.Event.OnEnabled);
                events.TriggerEvent(index == m_selected ? SpriteGridItemEvents.Event.OnSelect : SpriteGridItemEvents.Event.OnDeselect);
            }
        }

        private static bool IsEquipped(int index)
        {
            for (int slot = 0; slot < PlayerState.NumSpriteSlots; ++slot)
            {
                if (PlayerState.Instance.GetSpriteInventoryIndexInSlot(slot) == index)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

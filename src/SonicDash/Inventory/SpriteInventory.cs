/*
 * The sprites the player owns, built from the player state's sprite inventory against the
 * SpriteDatabase, and the ones equipped in the three sprite slots. A change to a sprite (an
 * upgrade) is written back to its inventory entry.
 */
using System.Collections.Generic;
using SonicDash.Constants;
using SonicDash.Sprites;

namespace SonicDash.Inventory
{
    /// <summary>
    /// Keeps a SpriteInstance for each entry of the player state's sprite inventory, in the same
    /// order. That order is what lets a change made to an instance find its saved entry again.
    /// </summary>
    public class SpriteInventory : MonoSingleton<SpriteInventory>
    {
        /// <summary>
        /// Entry i matches entry i of the saved sprite inventory. AddSprite appends to both, and
        /// the rebuild after a load keeps a null in place of any entry it cannot build, so the
        /// positions stay in line.
        /// </summary>
        private List<SpriteInstance> m_sprites = new List<SpriteInstance>();

        protected override void Awake()
        {
            base.Awake();
            // Once the player state has loaded, Event_PlayerStateLoadComplete rebuilds the list
            // from it.
            HLEventDispatch.RegisterInterest("PlayerStateLoadComplete", this);
        }

        public SpriteInstance GetSprite(int index)
        {
            // Any index outside the list, a negative one included, gives null.
            return index >= 0 && index < m_sprites.Count ? m_sprites[index] : null;
        }

        public SpriteInstance GetSpriteInSlot(int slot)
        {
            return GetSprite(PlayerState.Instance.GetSpriteInventoryIndexInSlot(slot));
        }

        /// <summary>
        /// The behaviour of type T of the first equipped sprite that has one, with that sprite.
        /// </summary>
        public T GetEquippedBehaviour<T>(out SpriteInstance instance) where T : class
        {
            // Slots are checked from 0 upwards and the first match wins. An empty slot, or a
            // sprite whose behaviour is not a T, is skipped.
            for (int slot = 0; slot < PlayerState.NumSpriteSlots; ++slot)
            {
                SpriteInstance sprite = GetSpriteInSlot(slot);
                T behaviour = sprite != null ? sprite.Behaviour as T : null;
                if (behaviour != null)
                {
                    instance = sprite;
                    return behaviour;
                }
            }
            instance = null;
            return null;
        }

        public SpriteInstance AddSprite(string spriteName, PlayerStateWriter writer)
        {
            Sprites.Sprite sprite = MonoSingleton<SpriteDatabase>.Instance.FindSprite(spriteName);
            // An unknown name writes nothing to the player state and adds nothing to the list.
            if (sprite == null)
            {
                UnityEngine.Debug.LogWarning("SpriteInventory: no sprite " + spriteName);
                return null;
            }
            PackedSpriteState packed = new PackedSpriteState();
            packed.Sprite = sprite.Definition;
            // The entry is saved before the instance is appended, so both lists grow by one at the
            // same position.
            writer.PlayerState.AddSprite(packed);
            SpriteInstance instance = CreateInstance(packed);
            m_sprites.Add(instance);
            return instance;
        }

        private SpriteInstance CreateInstance(PackedSpriteState packed)
        {
            Sprites.Sprite sprite = MonoSingleton<SpriteDatabase>.Instance.FindSprite(packed.Sprite.Name);
            if (sprite == null)
            {
                // A saved entry whose sprite is no longer in the database gives null.
                return null;
            }
            SpriteBehaviour.SpriteBehaviour behaviour = sprite.GetComponent<SpriteBehaviour.SpriteBehaviour>();
            SpriteInstance instance;
            // Only durable sprites carry saved data to unpack; any other type is built as
            // consumable, and the cast assumes the database type matches.
            if (sprite.Type == SpriteDefines.SpriteType.Durable)
            {
                DurableSpriteData data = new DurableSpriteData();
                data.UnpackData(packed.PackedData);
                instance = new DurableSpriteInstance((DurableSprite)sprite, behaviour, data);
            }
            else
            {
                instance = new ConsumableSpriteInstance((ConsumableSprite)sprite, behaviour);
            }
            // Any later change to the instance is written back through whichever writer its owner
            // passes in.
            instance.OnChangedFunc = writer => Store(instance, writer);
            return instance;
        }

        private void Store(SpriteInstance instance, PlayerStateWriter writer)
        {
            PackedSpriteState packed = new PackedSpriteState();
            packed.Sprite = instance.Parent.Definition;
            packed.PackedData = instance.PackData();
            // The saved slot is found by the instance's position in m_sprites, which relies on the
            // alignment of the two lists.
            writer.PlayerState.SetSprite(m_sprites.IndexOf(instance), packed);
        }

        private void Event_PlayerStateLoadComplete(PlayerState state)
        {
            // The old instances are dropped, so references held to them are no longer the ones the
            // inventory stores.
            m_sprites.Clear();
            foreach (PackedSpriteState packed in state.SpriteInventoryState)
            {
                m_sprites.Add(CreateInstance(packed));
            }
        }
    }
}

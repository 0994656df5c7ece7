/*
 * Loads the equipped sprites for a run: each gets an in-run copy of its effect prefab (its
 * ability effect starting off) and loses it again when the run is over.
 */
using System.Collections;
using System.Collections.Generic;
using SonicDash.Inventory;
using UnityEngine;

namespace SonicDash.Sprites
{
    public class SpriteLoader : MonoSingleton<SpriteLoader>
    {
        /// <summary>
        /// Maps each loaded sprite instance to the effect copy made for it. The loader destroys
        /// these copies when unloading, and the keys stop a sprite already loaded, or one seen in
        /// two slots, from getting a second copy.
        /// </summary>
        private Dictionary<SpriteInstance, GameObject> m_loaded = new Dictionary<SpriteInstance, GameObject>();

        /// <summary>
        /// Runs as a coroutine and loads at most one sprite per frame. Empty or already loaded
        /// slots are skipped without waiting a frame.
        /// </summary>
        public IEnumerator PerformSpriteLoading()
        {
            for (int slot = 0; slot < PlayerState.NumSpriteSlots; ++slot)
            {
                SpriteInstance sprite = MonoSingleton<SpriteInventory>.Instance.GetSpriteInSlot(slot);
                if (sprite == null || m_loaded.ContainsKey(sprite))
                {
                    continue;
                }
                GameObject effect = Instantiate(sprite.Parent.EffectPrefab);
                // The prefab's root must carry SpriteEffects. Its particle child is switched off
                // so the ability effect starts hidden until the sprite turns it on.
                ParticleSystem activeEffect = effect.GetComponent<SpriteEffects>().ActiveEffect;
                if (activeEffect != null)
                {
                    activeEffect.gameObject.SetActive(false);
                }
                sprite.OnSpriteInstanceLoad(effect, activeEffect);
                m_loaded[sprite] = effect;
                yield return null;
            }
        }

        /// <summary>
        /// Turns each effect off and tells its sprite before destroying the copy, then clears the
        /// map so the next run loads again from scratch.
        /// </summary>
        public IEnumerator PerformSpriteUnloading()
        {
            foreach (KeyValuePair<SpriteInstance, GameObject> loaded in m_loaded)
            {
                loaded.Key.SetEffectActive(false);
                loaded.Key.OnSpriteInstanceUnload();
                Destroy(loaded.Value);
            }
            m_loaded.Clear();
            yield return null;
        }
    }
}

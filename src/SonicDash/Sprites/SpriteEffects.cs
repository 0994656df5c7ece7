/*
 * The root of a sprite's in-run effect prefab: the object shown beside the runner, whose
 * ParticleSystem child plays while the sprite's ability is active.
 */
using UnityEngine;

namespace SonicDash.Sprites
{
    public class SpriteEffects : MonoBehaviour
    {
        public ParticleSystem ActiveEffect
        {
            get { return GetComponentInChildren<ParticleSystem>(true); }
        }
    }
}

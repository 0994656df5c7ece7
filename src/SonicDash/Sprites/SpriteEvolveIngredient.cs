/*
 * One sprite an evolve recipe uses up: a sprite of the given kind at (at least) the given level.
 */
using System;
using SonicDash.Constants;
using UnityEngine;

namespace SonicDash.Sprites
{
    [Serializable]
    public class SpriteEvolveIngredient
    {
        [SerializeField]
        private SpriteDefines.SpriteType m_type;
        [SerializeField]
        private int m_level;

        public SpriteEvolveIngredient(SpriteDefines.SpriteType type, int level)
        {
            m_type = type;
            m_level = level;
        }
    }
}

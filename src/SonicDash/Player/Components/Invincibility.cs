/*
 * Handles the timed invincibility window and the flashing that shows it, as a plain serializable
 * object driven by its owner. Initialise picks the duration settings and must run before Update.
 * Setting Invincible starts the window, and Update adds to its timer and toggles the mesh every
 * tenth of a second. When the window ends, or when Invincible is set false, Reset clears every
 * flag and shows the mesh again.
 */
using System;
using UnityEngine;
using SonicDash.Track;

namespace SonicDash.Player.Components
{
    [Serializable]
    public class Invincibility 
    {
        [Flags]
        private enum Flags
        {
            Invincible = 1 << 0,
            PlayerHidden = 1 << 1,
        }

        private const float FlashLength = 0.1f;

        public bool JustRespawned;
        
        /// <summary>
        /// PlayerHidden follows whether m_playerMesh is currently disabled by the flashing.
        /// </summary>
        private Flags m_flags;
        private float m_invincibleTimer;
        private float m_flashTimer;

        private InvincibilityParameters m_parameters;

        /// <summary>
        /// Must be assigned, since both Reset and the flashing write to it.
        /// </summary>
        [SerializeField]
        private Renderer m_playerMesh;


        public void Initialise(Character character)
        {
            InvincibilityParametersOverride parameterOverride = character.GetComponentInChildren<InvincibilityParametersOverride>();
            m_parameters = null == parameterOverride ? MonoSingleton<CharacterDefaultParameters>.Instance.m_invincibilityParameters : parameterOverride.m_invincibilityParameters;
        }

        public bool Invincible
        {
            get { return (m_flags & Flags.Invincible) != 0; }

            set
            {
                if (value)
                {
                    // The timer is not cleared here, so setting this again while already
                    // invincible does not extend the window.
                    m_flags |= Flags.Invincible;
                }
                else
                {
                    Reset();
                }
            }
        }

        public void Reset()
        {
            m_flashTimer = 0;
            m_invincibleTimer = 0;
            JustRespawned = false;
            m_playerMesh.enabled = true;
            m_flags = 0;
        }


        public void Update(float timeDelta)
        {
            if ((m_flags & Flags.Invincible) != 0)
            {
                m_invincibleTimer += timeDelta;

                // With the default 4 s and 0.1 s flashes, the mesh toggles about 40 times before
                // Reset shows it again.
                if(m_invincibleTimer >= m_parameters.m_invincibleTimer)
                {
                    m_flags &= ~Flags.Invincible;
                }

                if ((m_flags & Flags.Invincible) != 0)
                {
                    UpdateFlash(timeDelta);
                }
                else
                {
                    Reset();
                }
            }
        }

        private void UpdateFlash(float timeDelta)
        {
            m_flashTimer += timeDelta;

            if (m_flashTimer >= FlashLength)
            {
                if ((m_flags & Flags.PlayerHidden) == 0)
                {
                    m_flags |= Flags.PlayerHidden;
                    m_playerMesh.enabled = false;
                }
                else
                {
                    m_flags &= ~Flags.PlayerHidden;
                    m_playerMesh.enabled = true;
                }

                // The timer goes back to zero instead of carrying the overshoot, so each flash
                // lasts at least FlashLength.
                m_flashTimer = 0;
            }
        }
    }
}

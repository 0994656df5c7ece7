/*
 * The base of UI pieces that change with the character they show (image offsets, image
 * replacement, per-character child objects). The character comes from the
 * TeamSwapCharacterInformation above the piece; OnCharacterChange with no argument re-reads it
 * and applies it, as it does when the piece is enabled. OnCharacterChange with a character is
 * the message sent by whoever switches the character.
 */
using SonicDash.Constants;
using SonicDash.Player.Components;
using UnityEngine;

namespace SonicDash.UI
{
    public abstract class BoundPropertyModifier : MonoBehaviour
    {
        protected TeamSwapCharacterInformation m_characterInfo;

        protected virtual void Awake()
        {
            m_characterInfo = GetComponentInParent<TeamSwapCharacterInformation>();
        }

        protected virtual void OnEnable()
        {
            OnCharacterChange();
        }

        public virtual void OnCharacterChange()
        {
            if (m_characterInfo == null)
            {
                m_characterInfo = GetComponentInParent<TeamSwapCharacterInformation>();
            }
            if (m_characterInfo != null)
            {
                OnCharacterChange(m_characterInfo.Character);
            }
        }

        public abstract void OnCharacterChange(CharacterDefines.Type character);
    }
}

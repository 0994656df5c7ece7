/*
 * Holds per-character inspector setups for the unbreakable combo ability. It answers whether a
 * character has the ability and what the ability is called. Lookups scan the array in order and
 * accept the first enabled entry for the character, so a disabled duplicate does not hide a later
 * enabled one.
 */
using System;
using UnityEngine;

using SonicDash.Constants;
using Lorsalio.Localisation;

namespace SonicDash.Gameplay
{
    public class UnbreakableComboController : MonoSingleton<UnbreakableComboController>
    {
        [Serializable]
        public class UnbreakableComboCharacterSetup
        {
            public CharacterDefines.Type m_character;
            public bool m_enabled = true;
            public string m_abilityNameStringID = string.Empty;
            public string m_abilityName = string.Empty;
        }
        [SerializeField]
        UnbreakableComboCharacterSetup[] m_characterSetups;


        public bool CharacterHasUnbreakableCombo(CharacterDefines.Type character)
        {
            for (int i = 0; i < m_characterSetups.Length; ++i)
            {
                if (m_characterSetups[i].m_character == character)
                {
                    if (m_characterSetups[i].m_enabled)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool GetName(CharacterDefines.Type character, ref string name)
        {
            for (int i = 0; i < m_characterSetups.Length; ++i)
            {
                if (m_characterSetups[i].m_character == character)
                {
                    if (m_characterSetups[i].m_enabled)
                    {
                        // name is written only on success. When the method returns false, the
                        // caller's value is left unchanged.
                        name = HLLanguage.Strings.GetString(m_characterSetups[i].m_abilityNameStringID);
                        return true;
                    }
                }
            }
            return false;
        }

        public void UpdateStrings(HLLanguageStrings languageStrings)
        {
            for (int i = 0; i < m_characterSetups.Length; ++i)
            {
                // Each stored id must be a LanguageStringIdentifier member name, or Enum.Parse
                // throws and the remaining entries are not updated. Disabled entries are parsed
                // too.
                LanguageStringIdentifier id = (LanguageStringIdentifier)Enum.Parse(typeof(LanguageStringIdentifier), m_characterSetups[i].m_abilityNameStringID);
                m_characterSetups[i].m_abilityName = languageStrings.GetString(id);
            }
        }
    }
}

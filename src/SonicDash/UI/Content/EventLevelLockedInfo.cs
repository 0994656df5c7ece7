/*
 * Caches its Text component on Awake and writes the localized unlock-requirement string into it,
 * formatted with a required level.
 */
namespace SonicDash.UI.Content
{
    using UnityEngine;
    using UnityEngine.UI;
    using Lorsalio.Localisation;
    using SonicDash;

    [RequireComponent(typeof(Text))]
    public class EventLevelLockedInfo : MonoBehaviour
    {
        Text m_Text;

        void Awake()
        {
            // RequireComponent ensures a Text exists, and UpdateRequiredLevel relies on this
            // cached reference.
            m_Text = GetComponent<Text>();
        }

        /// <summary>
        /// Shows the level required to unlock the event.
        /// </summary>
        private void UpdateRequiredLevel(int requiredLevel)
        {
            string text = string.Format(HLLanguage.Strings.GetString( LanguageStringIdentifier.CHARACTER_UNLOCK_REQUIREMENTS ), requiredLevel);
            m_Text.text = text;
        }
    }
}

/*
 * Shows one localised string in the Text beside it, refreshed when enabled and when the strings
 * change. FormatString fills the string's placeholders ({0}, {1} ...) with values and keeps them
 * for later refreshes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorsalio.Localisation
{
    public class HLLocalisedString : MonoBehaviour
    {
        [SerializeField]
        private LanguageStringIdentifier m_stringId;

        private object[] m_formatValues;

        public void FormatString(params object[] values)
        {
            m_formatValues = values;
            Refresh();
        }

        private void OnEnable()
        {
            Refresh();
        }

        private void UpdateStrings(HLLanguageStrings strings)
        {
            Refresh();
        }

        private void Refresh()
        {
            Text text = GetComponent<Text>();
            if (text == null || HLLanguage.Strings == null || m_stringId == LanguageStringIdentifier.None)
            {
                return;
            }
            string localised = HLLanguage.Strings.GetString(m_stringId);
            text.text = (m_formatValues != null) ? string.Format(localised, m_formatValues) : localised;
        }
    }
}

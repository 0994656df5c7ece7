/*
 * Fills the attached Text with the localized daily red star ring goal, formatted with today's
 * collected count and the daily maximum.
 */
using Lorsalio.Localisation;
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.UI.Content
{
    [RequireComponent(typeof(Text))]
    public class RedStarRingsLabel : MonoBehaviour
    {
        private Text m_Text;

        /// <summary>
        /// The Text is looked up once and cached; the label refreshes only on enable and is left
        /// unchanged when PowerUpManager is absent.
        /// </summary>
        void OnEnable()
        {
            if (m_Text == null)
            {
                m_Text = GetComponent<Text>();
            }
            UpdateText();
        }

        void UpdateText()
        {
            if (PowerUpManager.Instance != null)
            {
                string myString = HLLanguage.Strings.GetString(LanguageStringIdentifier.RED_STAR_RING_DAILY_GOAL);
                m_Text.text = string.Format(myString, PowerUpManager.Instance.RSRCollectedToday, PowerUpManager.Instance.m_rsrMaxPerDay);
            }
        }
    }
}

/*
 * Pushes one theme's progress-marker colours onto a single marker: the complete-state number text
 * and inner and outer circle gradients, plus the in-progress number text and inner circle
 * gradient. EventInfoThemeUpdater calls SetContent on each child of its arrow container and on its
 * complete object.
 */
using UnityEngine;
using UnityEngine.UI;
using Lorsalio.UI;

public class EventInfoProgressThemeUpdater : MonoBehaviour
{
    [SerializeField]
    private Gradient m_complete_innerCircle;

    [SerializeField]
    private Gradient m_complete_outerCircle;
    
    [SerializeField]
    private Text m_complete_numberText;

    [SerializeField]
    private Gradient m_inProgress_innerCircle;

    [SerializeField]
    private Text m_inProgress_numberText;

    /// <summary>
    /// A null theme leaves every colour unchanged. Each assignment is guarded by Unity's object
    /// truth test, so any unassigned field is skipped and a marker can wire only the parts it uses.
    /// </summary>
    public void SetContent(EventStateThemeSetting activeThemeSettings)
    {
        if (activeThemeSettings != null)
        {
            if (m_complete_numberText)
                m_complete_numberText.color = activeThemeSettings.m_page_progressMarkerComplete_TextColour;

            if (m_complete_innerCircle)
                m_complete_innerCircle.StartColour = activeThemeSettings.m_page_progressMarkerComplete_StartColour;

            if (m_complete_innerCircle)
                m_complete_innerCircle.EndColour = activeThemeSettings.m_page_progressMarkerComplete_EndColour;

            if (m_complete_outerCircle)
                m_complete_outerCircle.StartColour = activeThemeSettings.m_page_progressMarkerOutline_StartColour;

            if (m_complete_outerCircle)
                m_complete_outerCircle.EndColour = activeThemeSettings.m_page_progressMarkerOutline_EndColour;

            // The in-progress number takes the banner's secondary text colour, matching the
            // progress text on the reward rows.
            if (m_inProgress_numberText)
                m_inProgress_numberText.color = activeThemeSettings.m_banner_textSecondaryColour;

            if (m_inProgress_innerCircle)
                m_inProgress_innerCircle.StartColour = activeThemeSettings.m_page_progressMarker_StartColour;

            if (m_inProgress_innerCircle)
                m_inProgress_innerCircle.EndColour = activeThemeSettings.m_page_progressMarker_EndColour;
        }
    }
}

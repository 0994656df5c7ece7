/*
 * Applies a theme to one reward row in the event info list: the banner gradient, inset, text
 * colours, text outline and the in-progress and complete progress circles. EventInfoThemeUpdater
 * calls SetContent on each direct child of its rewards container that carries this component, so
 * the rows share the colours the progress markers get.
 */
using UnityEngine;
using UnityEngine.UI;
using Lorsalio.UI;

public class EventInfoRewardThemeUpdate : MonoBehaviour
{
    [SerializeField]
    private Gradient m_bannerGradient;

    [SerializeField]
    private Image m_bannerInset;

    [SerializeField]
    private Text m_bannerProgressAmountText;

    [SerializeField]
    private Text m_bannerPercentRewardText;

    [SerializeField]
    private Text m_bannerRewardNumberText;

    [SerializeField]
    private Text m_bannerRewardNameText;

    [SerializeField]
    private BetterOutline m_bannerPercentRewardTextOutline;

    [SerializeField]
    private Gradient m_bannerProgressMarker;

    [SerializeField]
    private Gradient m_bannerInnerCircle;
        
    [SerializeField]
    private Gradient m_bannerCompleteOuterCircle;

    [SerializeField]
    private Gradient m_bannerCompleteInnerCircle;

    [SerializeField]
    private Text m_bannerCompleteRewardNumberText;
        
    [SerializeField]
    private Text m_bannerCompleteRewardText;

    /// <summary>
    /// Unlike the progress marker updater, only the complete outer circle is null-checked here.
    /// Every other serialized field must be assigned, or the call throws a NullReferenceException
    /// partway through, leaving earlier colours applied and later ones not.
    /// </summary>
    public void SetContent(EventStateThemeSetting activeThemeSettings)
    {
        if (activeThemeSettings != null)
        {
            m_bannerGradient.StartColour = activeThemeSettings.m_banner_startColour;
            m_bannerGradient.EndColour = activeThemeSettings.m_banner_endColour;

            m_bannerInset.color = activeThemeSettings.m_banner_insetColour;
            m_bannerPercentRewardText.color = activeThemeSettings.m_banner_textColour;
            m_bannerProgressAmountText.color = activeThemeSettings.m_banner_textSecondaryColour;
            // The outline effect colour is set separately from the percent text's fill colour.
            m_bannerPercentRewardTextOutline.effectColor = activeThemeSettings.m_banner_textEffectColour;
            m_bannerRewardNumberText.color = activeThemeSettings.m_banner_textSecondaryColour;
            // The inner circle and progress marker use the same marker and outline colour pairs as
            // EventInfoProgressThemeUpdater's in-progress and outer circles, so row markers match
            // the arrow markers.
            m_bannerInnerCircle.StartColour = activeThemeSettings.m_page_progressMarker_StartColour;
            m_bannerInnerCircle.EndColour = activeThemeSettings.m_page_progressMarker_EndColour;
            m_bannerProgressMarker.StartColour = activeThemeSettings.m_page_progressMarkerOutline_StartColour;
            m_bannerProgressMarker.EndColour = activeThemeSettings.m_page_progressMarkerOutline_EndColour;
            m_bannerRewardNameText.color = activeThemeSettings.m_banner_textTertiaryColour;


            // The complete-state number and circles reuse the complete-marker colours, so a
            // finished row looks like a finished progress marker.
            m_bannerCompleteRewardNumberText.color = activeThemeSettings.m_page_progressMarkerComplete_TextColour;
            m_bannerCompleteRewardText.color = activeThemeSettings.m_banner_textSecondaryColour;

            if (m_bannerCompleteOuterCircle != null)
                m_bannerCompleteOuterCircle.StartColour = activeThemeSettings.m_page_progressMarkerOutline_StartColour;

            if (m_bannerCompleteOuterCircle != null)
                m_bannerCompleteOuterCircle.EndColour = activeThemeSettings.m_page_progressMarkerOutline_EndColour;

            m_bannerCompleteInnerCircle.StartColour = activeThemeSettings.m_page_progressMarkerComplete_StartColour;
            m_bannerCompleteInnerCircle.EndColour = activeThemeSettings.m_page_progressMarkerComplete_EndColour;
        }
    }
}

/*
 * Applies one EventStateThemeSetting across the event info page. ApplyTheme runs the header,
 * progress marker, reward row and page background updates in that order, and hands markers and
 * rows to the child components EventInfoProgressThemeUpdater and EventInfoRewardThemeUpdate. The
 * only state kept between calls is the instanced header background prefab and the asset it came
 * from, so repeated calls with the same theme do not rebuild it.
 */
using UnityEngine;
using UnityEngine.UI;
using Lorsalio.UI;

public class EventInfoThemeUpdater : MonoBehaviour
{
    [SerializeField]
    private GameObject m_eventRewardsContainer;

    [SerializeField]
    private GameObject m_eventProgressArrowContainer;

    [SerializeField]
    private GameObject m_eventProgressComplete;
        
    [SerializeField]
    private Image m_header_specialBackgroundImage;

    [SerializeField]
    private Gradient m_header_backgroundGradient;

    [SerializeField]
    private Gradient m_header_specialBackgroundGradient;

    [SerializeField]
    private GameObject m_header_prizeContainer;

    [SerializeField]
    private Image m_header_specialImage;

    [SerializeField]
    private Text m_header_titleText;

    [SerializeField]
    private Text m_header_percentCompleteText;

    [SerializeField]
    private Text m_header_rewardText;

    [SerializeField]
    private Transform m_header_customPrefabContainerObject;

    /// <summary>
    /// Live copy of the theme's background prefab under the custom prefab container.
    /// m_lastPrefabInstanced holds the asset it was made from, so a later call can tell whether the
    /// copy must be replaced.
    /// </summary>
    private GameObject m_header_instancedPrefab;
    private GameObject m_lastPrefabInstanced;

    [SerializeField]
    private Gradient m_page_backgroundGradient;

    /// <summary>
    /// A null theme changes nothing; there is no reset to a default look.
    /// </summary>
    public void ApplyTheme(EventStateThemeSetting themeSettings) {
        if (themeSettings != null) {
            UpdateHeaderContent(themeSettings);
            UpdateProgressArrowContent(themeSettings);
            UpdateRewardListContent(themeSettings);
            UpdatePageContent(themeSettings);
        }
    }

    private void UpdateHeaderContent(EventStateThemeSetting themeSettings)
    {
        // Background Image
        if (themeSettings.m_page_backgroundPrefabActive && themeSettings.m_page_backgroundPrefab != null) {

            // Compared by asset reference: applying the same prefab again keeps the existing
            // instance, while a different prefab destroys the old copy before creating the new
            // one.
            if (m_lastPrefabInstanced != themeSettings.m_page_backgroundPrefab) {
                if (m_header_instancedPrefab != null) {
                    Destroy(m_header_instancedPrefab);
                }
                m_lastPrefabInstanced = themeSettings.m_page_backgroundPrefab;
                m_header_instancedPrefab = Instantiate(themeSettings.m_page_backgroundPrefab);
                // Passing false keeps the prefab's local position, rotation and scale relative to
                // the container instead of preserving its world placement.
                m_header_instancedPrefab.transform.SetParent(m_header_customPrefabContainerObject, false);
            }
        }
        else {
            if (m_header_instancedPrefab != null) {
                Destroy(m_header_instancedPrefab);
            }
            // Clearing the remembered asset makes the next theme with an active prefab instantiate
            // again, even if it is the same asset as before.
            m_lastPrefabInstanced = null;
        }

        // Visibility follows the flag alone, and a null sprite keeps whatever sprite the image
        // already had.
        m_header_specialBackgroundImage.gameObject.SetActive(themeSettings.m_page_backgroundImageActive);
        if (themeSettings.m_page_backgroundImage != null) {
            m_header_specialBackgroundImage.sprite = themeSettings.m_page_backgroundImage;
        }

        m_header_backgroundGradient.StartColour = themeSettings.m_page_header_StartColour;
        m_header_backgroundGradient.EndColour = themeSettings.m_page_header_EndColour;

        m_header_specialBackgroundGradient.StartColour = themeSettings.m_page_header_StartColour;
        m_header_specialBackgroundGradient.EndColour = themeSettings.m_page_header_EndColour;
        

        // Set Logo image
        if (themeSettings.m_page_specialImageActive && themeSettings.m_banner_specialImage != null)
        {
            // The logo and the prize container are mutually exclusive. The logo shows only when
            // its flag is set and a sprite exists; otherwise the prize flag decides and the logo
            // is hidden.
            m_header_specialImage.sprite = themeSettings.m_banner_specialImage;
            m_header_specialImage.gameObject.SetActive(themeSettings.m_page_specialImageActive);
            m_header_prizeContainer.SetActive(false);
        }
        else
        {
            m_header_prizeContainer.SetActive(themeSettings.m_page_prizeImageActive);
            m_header_specialImage.gameObject.SetActive(false);
        }

        // Set text colour of header elements
        m_header_titleText.color = themeSettings.m_banner_textColour;
        m_header_percentCompleteText.color = themeSettings.m_banner_textColour;
        m_header_rewardText.color = themeSettings.m_banner_textColour;
    }

    private void UpdateRewardListContent(EventStateThemeSetting themeSettings)
    {
        if (m_eventRewardsContainer != null)
        {
            // Only direct children are visited. Rows nested deeper, and children without the
            // component, are left untouched.
            for (int i = 0; i < m_eventRewardsContainer.transform.childCount; i++)
            {
                Transform childItemTransform = m_eventRewardsContainer.transform.GetChild(i);

                if (childItemTransform != null)
                {
                    EventInfoRewardThemeUpdate itemContent = childItemTransform.GetComponent<EventInfoRewardThemeUpdate>();

                    if (itemContent != null)
                    {
                        itemContent.SetContent(themeSettings);
                    }
                }
            }
        }
    }

    private void UpdateProgressArrowContent(EventStateThemeSetting themeSettings)
    {
        if (m_eventProgressArrowContainer != null)
        {
            for (int i = 0; i < m_eventProgressArrowContainer.transform.childCount; i++)
            {
                Transform childItemTransform = m_eventProgressArrowContainer.transform.GetChild(i);

                if (childItemTransform != null)
                {
                    EventInfoProgressThemeUpdater itemContent = childItemTransform.GetComponent<EventInfoProgressThemeUpdater>();

                    if (itemContent != null)
                    {
                        itemContent.SetContent(themeSettings);
                    }
                }
            }
        }

        // The complete marker sits outside the arrow container, so it is themed separately through
        // the same component.
        if (m_eventProgressComplete != null)
        {
            EventInfoProgressThemeUpdater itemContent = m_eventProgressComplete.GetComponent<EventInfoProgressThemeUpdater>();

            if (itemContent != null)
            {
                itemContent.SetContent(themeSettings);
            }
        }
    }

    private void UpdatePageContent(EventStateThemeSetting themeSettings)
    {
        // Only the page background gradient is set here; the other page colours come from the
        // header and the child components.
        m_page_backgroundGradient.StartColour = themeSettings.m_page_background_startColour;
        m_page_backgroundGradient.EndColour = themeSettings.m_page_background_endColour;
    }
}

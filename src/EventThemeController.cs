/*
 * Holds per-state visual settings for event banners and pages (sprites, background prefab,
 * visibility flags, gradient colours and a scale) and returns the right set for a theme. The
 * controller singleton keeps a list of themes, each with named state entries. GetThemeSettings
 * searches for a matching theme id and state name, and if that fails it retries the same state
 * under the default theme id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MidaTixUtility;
using MonoBehaviourExtension;
using Utility;

// Provides banner images/colours and background for page based on a theme id and theme state.

[System.Serializable]
public class EventStateThemeSetting
{
    public Sprite m_banner_specialImage;
    public GameObject m_page_backgroundPrefab;
    public Sprite m_page_backgroundImage;

    /// <summary>
    /// Visibility flags start as true, so a new settings entry shows every element until it is
    /// turned off in the Inspector.
    /// </summary>
    public bool m_banner_prizeImageActive = true;
    public bool m_banner_typeImageActive = true;


    public bool m_banner_specialImageActive = true;
    public Color m_banner_background_StartColour = Color.black;
    public Color m_banner_background_EndColour = Color.black;
    public Color m_banner_typeColour = Color.white;
    public Color m_banner_startColour = Color.blue;
    public Color m_banner_endColour = Color.blue;
    public Color m_banner_insetColour = Color.cyan;
    public Color m_banner_textColour = Color.white;
    public Color m_banner_textEffectColour = Color.black;
    public Color m_banner_textSecondaryColour = Color.white;
    public Color m_banner_textTertiaryColour = Color.green;

    public bool m_page_prizeImageActive = true;
    public bool m_page_specialImageActive = true;

    public bool m_page_backgroundImageActive = true;
    public bool m_page_backgroundPrefabActive = true;

    public float m_page_specialImageScale = 1.0f;

    public Color m_page_background_startColour = Color.blue;
    public Color m_page_background_endColour = Color.blue;

    public Color m_page_header_StartColour = Color.blue;
    public Color m_page_header_EndColour = Color.blue;

    public Color m_page_progressMarkerComplete_TextColour = Color.blue;

    public Color m_page_progressMarker_StartColour = Color.blue;
    public Color m_page_progressMarker_EndColour = Color.blue;

    public Color m_page_progressMarkerComplete_StartColour = Color.blue;
    public Color m_page_progressMarkerComplete_EndColour = Color.blue;

    public Color m_page_progressMarkerOutline_StartColour = Color.blue;
    public Color m_page_progressMarkerOutline_EndColour = Color.blue;
}

/// <summary>
/// With this attribute, Awake also runs in the editor outside play mode.
/// </summary>
[ExecuteInEditModeAttribute]
public class EventThemeController : MonoSingleton<EventThemeController>
{
    [SerializeField] bool m_enableThemePreview;

    [SerializeField] List<EventTheme> m_eventThemes;

    [SerializeField] private string m_overideThemeId = "shadow";
    /// <summary>
    /// This is the fallback theme id used by GetThemeSettings when the requested theme has no
    /// matching state.
    /// </summary>
    private string m_defaultThemeId = "default";

    // the theme state id to use for event info menu
	public static string m_eventInfoMenuStateId = "info";

    protected override void Awake()
    {
        base.Awake();
    }

    // Gets the theme settings based on the given theme id and state
    public EventStateThemeSetting GetThemeSettings(string themeState, string themeId) 
    {
        // The requested theme id is tried first, so a theme only needs to define the states it
        // changes.
        EventStateThemeSetting settings = SearchForThemeSettings(themeState, themeId);

        // If cant find theme settings use default
        if (settings == null)
        {
            // The fallback keeps the same state name. For example, ("info", "halloween") with no
            // matching entry becomes ("info", "default"), and the result is still null if the
            // default theme lacks "info".
            settings = SearchForThemeSettings(themeState, m_defaultThemeId);
        }

        return settings;
    }

    // Looks for the theme settings based on the given theme id and state
    private EventStateThemeSetting SearchForThemeSettings(string themeState, string themeId) 
    {
        // This is a linear scan, and the first match wins. With duplicate theme ids, a later theme
        // is only reached if earlier ones have no matching state.
        for (int i = 0; i < m_eventThemes.Count; i++)
        {
            if ((m_eventThemes[i].m_themeId == themeId)
                && m_eventThemes[i].m_themeSettings != null)
            {
                for (int j = 0; j < m_eventThemes[i].m_themeSettings.Count; j++)
                {
                    // A null themeState never matches here. A null state therefore returns null,
                    // even after the default-theme retry.
                    if ((m_eventThemes[i].m_themeSettings[j].m_name == themeState)
                        && (themeState != null))
                    {
                        return m_eventThemes[i].m_themeSettings[j].m_visualSettings;
                    }
                }
            }
        }
        return null;
    }

}

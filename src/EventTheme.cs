/*
 * Serializable named group of theme settings, keyed by theme id.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EventTheme
{
    public string m_name = "EventTheme";
    public string m_themeId = "default";
    public List<EventThemeContainer> m_themeSettings;
}

/*
 * Serializable pairing of a name with event-state visual theme settings.
 */
using UnityEngine;

[System.Serializable]
public class EventThemeContainer
{
    public string m_name = "EventTheme";
    public EventStateThemeSetting m_visualSettings = new EventStateThemeSetting();
}

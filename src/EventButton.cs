/*
 * Sets or clears the event that EventInfo shows when clicked, using the serialized index into
 * EventsController.
 */
using UnityEngine;
using SonicDash.UI.Content;
using SonicDash.Events;

public class EventButton : MonoBehaviour
{
    [SerializeField]
    private int m_index;

    public int Index
    {
        get
        {
            return this.m_index;
        }
        set
        {
            this.m_index = value;
        }
    }

    public void OnClick()
    {
        // Any negative index clears the event.
        if (Index < 0)
        {
            EventInfo.SetEvent(null);
        }
        else
        {
            EventInfo.SetEvent(MonoSingleton<EventsController>.Instance.GetEvent(Index));
        }
    }
}

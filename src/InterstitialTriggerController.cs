/*
 * The interstitial (advert) dialog of one kind of event, named by the event content id it serves.
 * It joins InterstitialTriggerManager when it starts; the manager gives at most one controller
 * permission to show, with the event. Once allowed, it queues its dialog with the event while the
 * landing page is up and no run is going, once a session.
 */
using SonicDash.UI;
using UnityEngine;

public class InterstitialTriggerController : MonoBehaviour
{
    public string m_dialogId;

    [SerializeField]
    private DialogPageIdentifier m_dialog = DialogPageIdentifier.event_advert;

    private bool m_permissionToShow;
    private bool m_shown;
    private SonicDash.Events.Event m_eventInstance;

    public bool CanShow()
    {
        return !m_shown;
    }

    public void SetPermissionToShow(bool permission)
    {
        m_permissionToShow = permission;
    }

    public void SetEventInstance(SonicDash.Events.Event eventInstance)
    {
        m_eventInstance = eventInstance;
    }

    private void Start()
    {
        InterstitialTriggerManager.Instance.RegisterDialogTriggers(this);
    }

    private void Update()
    {
        if (!m_permissionToShow || m_eventInstance == null || m_shown || GameFlow.Instance.RunInProgress || !DialogSystem.Instance.Empty)
        {
            return;
        }
        MenuPage page = MenuSystem.Instance.CurrentPage;
        if (page != null && page.Identifier == MenuPageIdentifier.landing.ToString())
        {
            m_permissionToShow = false;
            m_shown = true;
            DialogSystem.Instance.EnqueuePage(m_dialog, m_eventInstance);
        }
    }
}

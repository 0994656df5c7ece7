using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// This handler connects the notification slide and the UI button so they can easily schedule local notifications on tap.
/// </summary>

[RequireComponent(typeof(Button))]
public class TriggerNotificationDebugHandler : MonoBehaviour
{
    public SonicDash.NotificationManager.NotificationType m_notificationType = SonicDash.NotificationManager.NotificationType.TicketsRefilled;
    
    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(Click);
    }

    public void Click()
    {
        MonoSingleton<SonicDash.NotificationManager>.Instance.TryEnableNotificationScheduling();

        // Create Action dictionary
        Dictionary<string, string> action = new Dictionary<string, string>()
        {
            { "action", "GoToPage" },
            { "pageName", "sprite_drop" }
        };

        // Set expiration date to 10 seconds from now
        System.DateTime expirationDate = System.DateTime.UtcNow.AddSeconds(10);

        MonoSingleton<SonicDash.NotificationManager>.Instance.ScheduleNotification("Test Notification!", expirationDate, m_notificationType, string.Empty, action);
    }
}

using UnityEngine;

namespace SonicDash
{
    /// <summary>
    /// This class links the NotificationManager with the 2 buttons on the Confirm/Cancell panel.
    /// </summary>
    public class NotificationUIHelper : MonoBehaviour
    {
        public void AcceptNotifications()
        {
            MonoSingleton<NotificationManager>.Instance.NotificationResult(true);
        }
        
        public void RejectNotifications()
        {
            MonoSingleton<NotificationManager>.Instance.NotificationResult(false);
        }
    }
}

/*
 * Keeps the game's own local notifications in step with the player state: when the VIP time
 * changes, the notification for the end of VIP is scheduled again.
 */
using System;
using SonicDash.Vip;
using UnityEngine;

namespace SonicDash
{
    public class NotificationScheduler : MonoSingleton<NotificationScheduler>
    {
        [SerializeField]
        private string m_vipExpiredMessage = "Your VIP time has ended.";

        public void OnBoomBoostTimeAltered()
        {
            NotificationManager manager = MonoSingleton<NotificationManager>.Instance;
            manager.CancelNotifications(NotificationManager.NotificationType.VipExpired);
            DateTime expiry = MonoSingleton<VipManager>.Instance.GetExpiryTime();
            if (expiry.Ticks != 0L)
            {
                manager.ScheduleNotification(m_vipExpiredMessage, expiry, NotificationManager.NotificationType.VipExpired, "Vip", null);
            }
        }
    }
}

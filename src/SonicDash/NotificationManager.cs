/*
 * Local notifications: the player's answer to the notification prompt (kept in the player state)
 * and the notifications scheduled while it allows them. The device shows nothing here: each
 * notification is recorded and logged. Push-notification tokens come from the platform's plug-in
 * (AlleLor.Utils).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SonicDash
{
    /// <summary>
    /// Scheduled notifications are only held in a list and logged; whether new ones are accepted
    /// depends on a flag set by the player's answer, by TryEnableNotificationScheduling and by the
    /// saved state once it loads.
    /// </summary>
    public class NotificationManager : MonoSingleton<NotificationManager>
    {
        public enum NotificationType
        {
            TicketsRefilled,
            EventIsEnding,
            CollectPrize,
            VipExpired,
        }

        /// <summary>
        /// One notification as recorded; Tag and MetaData are stored as given, and MetaData may be
        /// null.
        /// </summary>
        public class LocalNotification
        {
            public string Message;
            public DateTime Date;
            public NotificationType Type;
            public string Tag;
            public Dictionary<string, string> MetaData;
        }

        private List<LocalNotification> m_scheduled = new List<LocalNotification>();
        private bool m_schedulingEnabled;

        /// <summary>
        /// Returns the live list rather than a copy, so callers see later scheduling and
        /// cancelling, and can change it through IList.
        /// </summary>
        public IList<LocalNotification> ScheduledNotifications
        {
            get { return m_scheduled; }
        }

        protected override void Awake()
        {
            base.Awake();
            // Registering here lets the saved answer set the scheduling flag once the player state
            // has finished loading.
            HLEventDispatch.RegisterInterest("PlayerStateLoadComplete", this);
        }

        public static bool IsDevicePushNotificationTokenAvailable()
        {
            return AlleLor.Utils.IsPushNotificationTokenAvailable();
        }

        public static string GetDevicePushNotificationToken()
        {
            return AlleLor.Utils.GetPushNotificationToken();
        }

        // The player's answer to the notification prompt.
        public void NotificationResult(bool accepted)
        {
            // The answer is saved through a writer scoped to this block before the in-memory flag
            // changes.
            using (NonCriticalPlayerStateWriter writer = new NonCriticalPlayerStateWriter())
            {
                writer.PlayerState.SetNotificationsEnabled(accepted);
            }
            m_schedulingEnabled = accepted;
            if (!accepted)
            {
                // Declining drops everything already queued; accepting keeps the queue as it was.
                m_scheduled.Clear();
            }
        }

        // The answer as the device's settings report it.
        public void UserRegisteredNotificationSettings(bool opted)
        {
            // Takes the same path as the prompt, so a false setting is saved and clears the queue.
            NotificationResult(opted);
        }

        public void TryEnableNotificationScheduling()
        {
            // Turns scheduling on without saving anything to the player state.
            m_schedulingEnabled = true;
        }

        public void ScheduleNotification(string message, DateTime date, NotificationType type, string tag, Dictionary<string, string> metaData)
        {
            if (!m_schedulingEnabled)
            {
                // While scheduling is off, requests are dropped, not kept for later.
                return;
            }
            LocalNotification notification = new LocalNotification();
            notification.Message = message;
            notification.Date = date;
            notification.Type = type;
            notification.Tag = tag;
            notification.MetaData = metaData;
            m_scheduled.Add(notification);
            // The date is printed as given in the sortable "u" form; it is not converted first.
            Debug.Log("NotificationManager: scheduled " + type + " \"" + message + "\" for " + date.ToString("u"));
        }

        public void CancelNotifications(NotificationType type)
        {
            // Removes every notification of that type whatever its tag; a type with none queued
            // changes nothing.
            m_scheduled.RemoveAll(notification => notification.Type == type);
        }

        private void Event_PlayerStateLoadComplete(PlayerState state)
        {
            // Only the TicketsRefilled setting is read, and it decides scheduling for every type.
            m_schedulingEnabled = state.IsNotificationEnabled(NotificationType.TicketsRefilled);
        }
    }
}

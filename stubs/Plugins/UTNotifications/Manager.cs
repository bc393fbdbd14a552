// Stand-in for UTNotifications: the local notifications manager; it keeps and prints what is scheduled.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UTNotifications
{
    /// <summary>A notification as the user sees it.</summary>
    public class ReceivedNotification
    {
        public readonly string title;
        public readonly string text;
        public readonly int id;
        public readonly IDictionary<string, string> userData;

        public ReceivedNotification(string title, string text, int id, IDictionary<string, string> userData)
        {
            this.title = title;
            this.text = text;
            this.id = id;
            this.userData = userData;
        }
    }

    public class Manager
    {
        static Manager instance;
        public static Manager Instance => instance ??= new Manager();

        static Manager() { PlayerLoop.OnReset += () => instance = null; }

        public event Action<ReceivedNotification> OnNotificationClicked;
        public event Action<IList<ReceivedNotification>> OnNotificationsReceived;

        /// <summary>The scheduled notifications by id, with their trigger times.</summary>
        public readonly SortedDictionary<int, (DateTime time, ReceivedNotification notification)> Scheduled = new SortedDictionary<int, (DateTime, ReceivedNotification)>();

        static void Print(string line) => Debug.Output.WriteLine("[notify] " + line);

        /// <summary>
        /// This stub always returns true and ignores every argument, whereas the real manager
        /// reports whether initialisation succeeded.
        /// </summary>
        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            Print("initialized");
            return true;
        }

        /// <summary>
        /// Always true in this stub, whereas the real manager reports whether the user allows
        /// notifications.
        /// </summary>
        public bool NotificationsEnabled() => true;

        public void SetBadge(int badgeNumber) => Print("badge " + badgeNumber);

        public void CancelAllNotifications()
        {
            Scheduled.Clear();
            Print("all cancelled");
        }

        /// <summary>Host: the user taps the first scheduled notification, which then leaves the tray; false when there is none.</summary>
        public bool ClickFirst()
        {
            if (Scheduled.Count == 0) return false;
            var first = Scheduled.First();
            Scheduled.Remove(first.Key);
            OnNotificationClicked?.Invoke(first.Value.notification);
            return true;
        }

        public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            Scheduled[id] = (triggerDateTime, new ReceivedNotification(title, text, id, userData));
            Print("#" + id + " at " + triggerDateTime.ToString("yyyy-MM-dd HH:mm") + ": " + title + " - " + text);
        }
    }
}

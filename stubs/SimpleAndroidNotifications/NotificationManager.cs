// Stand-in for Simple Android Notifications (not its code): local notifications scheduled on the
// device, kept in a list until they are due (by the engine's realtimeSinceStartup) or cancelled.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public sealed class ScheduledNotification
    {
        public int Id { get; internal set; }
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        /// <summary>When it is delivered, in realtimeSinceStartup seconds.</summary>
        public float DueAt { get; internal set; }
    }

    public static class NotificationManager
    {
        static readonly List<ScheduledNotification> notifications = new List<ScheduledNotification>();
        static int lastId;

        /// <summary>The notifications not yet delivered nor cancelled.</summary>
        public static IReadOnlyList<ScheduledNotification> Scheduled =>
            notifications.Where(n => n.DueAt > Time.realtimeSinceStartup).ToList();

        /// <summary>Schedules a notification after delay; returns its id.</summary>
        public static int Send(TimeSpan delay, string title, string message)
        {
            var n = new ScheduledNotification { Id = ++lastId, Title = title, Message = message, DueAt = Time.realtimeSinceStartup + (float)delay.TotalSeconds };
            notifications.Add(n);
            return n.Id;
        }

        public static void CancelAll() => notifications.Clear();

        internal static void Reset()
        {
            notifications.Clear();
            lastId = 0;
        }
    }
}

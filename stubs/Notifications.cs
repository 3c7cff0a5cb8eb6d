// Stand-in for Plugin.Notifications: a plain replacement for the phone's notification scheduler.
// Send gives each notification a new id and keeps it pending with its When; Cancel drops it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.Notifications
{
    public class Notification
    {
        public int? Id { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string Sound { get; set; }
        public bool Vibrate { get; set; }
        public TimeSpan? When { get; set; }
    }

    public class Notifications
    {
        int lastId;
        readonly List<Notification> pending = new List<Notification>();

        /// <summary>The notifications sent and not cancelled, in the order they were sent.</summary>
        public IReadOnlyList<Notification> Pending => pending;

        public Task Send(Notification notification)
        {
            notification.Id = ++lastId;
            pending.Add(notification);
            return Task.CompletedTask;
        }

        public Task Cancel(int id)
        {
            pending.RemoveAll(n => n.Id == id);
            return Task.CompletedTask;
        }

        public Task<bool> RequestPermission() => Task.FromResult(true);
    }

    public static class CrossNotifications
    {
        public static Notifications Current { get; } = new Notifications();
    }
}

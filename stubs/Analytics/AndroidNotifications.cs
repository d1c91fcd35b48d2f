// Stand-in of Area730's Android local notifications: keeps scheduled notifications in memory; nothing is shown.
using System.Collections.Generic;

namespace Area730.Notifications
{
    public class Notification
    {
        public int Id;
        public string Title;
        public string Body;
        public long DelayMilliseconds;
    }

    public class NotificationBuilder
    {
        readonly Notification notification;

        public NotificationBuilder(int id, string title, string body)
        {
            notification = new Notification { Id = id, Title = title, Body = body };
        }

        public void setTicker(string ticker) { }
        public void setSmallIcon(string icon) { }
        public void setLargeIcon(string icon) { }
        public void setDelay(long milliseconds) { notification.DelayMilliseconds = milliseconds; }
        public Notification build() { return notification; }
    }

    public static class AndroidNotifications
    {
        public static readonly List<Notification> Scheduled = new List<Notification>();

        /// <summary>
        /// Only records the notification, whereas the plugin has Android post it after its delay.
        /// </summary>
        public static void scheduleNotification(Notification notification) { Scheduled.Add(notification); }
        public static void cancelNotification(int id) { Scheduled.RemoveAll(n => n.Id == id); }
        public static void clearAll() { }
    }
}

// Stand-in for Android.App notifications (Notification, Builder, NotificationChannel, NotificationManager) and
// Android.global::Android.Service.Notification.StatusBarNotification of Mono.Android: NotificationManager keeps the shown
// notifications in a list the phone stand-in can print (NotificationManager.Shared.Active, event Changed)
// and taps (Tap: sends the notification's content PendingIntent).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    [Flags]
    public enum NotificationFlags { OngoingEvent = 0x2, NoClear = 0x20, AutoCancel = 0x10, GroupSummary = 0x200 }
    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }
    public enum NotificationPriority { Min = -2, Low = -1, Default = 0, High = 1, Max = 2 }
    public enum NotificationVisibility { Secret = -1, Private = 0, Public = 1 }

    [Register("android/app/Notification", DoNotGenerateAcw = true)]
    public sealed class Notification : Java.Lang.Object
    {
        public const string CategoryMessage = "msg";
        public const string CategoryService = "service";

        public string ChannelId { get; internal set; }
        public NotificationFlags Flags { get; set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public string Category { get; internal set; }
        public int SmallIcon { get; internal set; }
        public bool Ongoing { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }

        public override string ToString() => $"[{ChannelId}] {Title}: {Text}";

        public abstract class Style : Java.Lang.Object { }
        public sealed class BigTextStyle : Style { }

        public sealed class Builder : Java.Lang.Object
        {
            readonly Notification n = new Notification();
            public Builder(Context context) { }
            public Builder SetCategory(string category) { n.Category = category; return this; }
            public Builder SetChannelId(string channelId) { n.ChannelId = channelId; return this; }
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public Builder SetContentText(string text) { n.Text = text; return this; }
            public Builder SetContentTitle(string title) { n.Title = title; return this; }
            public Builder SetLargeIcon(Graphics.Bitmap icon) => this;
            public Builder SetOngoing(bool ongoing) { n.Ongoing = ongoing; return this; }
            public Builder SetPriority(int priority) => this;
            public Builder SetSmallIcon(int icon) { n.SmallIcon = icon; return this; }
            public Builder SetStyle(Style style) => this;
            public Builder SetVibrate(long[] pattern) => this;
            public Builder SetVisibility(NotificationVisibility visibility) => this;
            public Notification Build() => n;
        }
    }

    [Register("android/app/NotificationChannel", DoNotGenerateAcw = true)]
    public sealed class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public NotificationVisibility LockscreenVisibility { get; set; }
        public void SetShowBadge(bool showBadge) { }
        public void SetSound(Net.Uri sound, Media.AudioAttributes audioAttributes) { }
        public void SetVibrationPattern(long[] pattern) { }
    }

    [Register("android/app/NotificationManager", DoNotGenerateAcw = true)]
    public sealed class NotificationManager : Java.Lang.Object
    {
        public static NotificationManager Shared { get; } = new NotificationManager();
        readonly List<global::Android.Service.Notification.StatusBarNotification> shown = new List<global::Android.Service.Notification.StatusBarNotification>();
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();

        /// <summary>Raised when a notification is posted or removed.</summary>
        public event Action Changed;

        public IReadOnlyList<global::Android.Service.Notification.StatusBarNotification> Active
        {
            get { lock (shown) return shown.ToList(); }
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (shown) channels[channel.Id] = channel;
        }

        public void Notify(int id, Notification notification)
        {
            lock (shown) {
                shown.RemoveAll(s => s.Id == id);
                shown.Add(new global::Android.Service.Notification.StatusBarNotification(id, notification));
            }
            Changed?.Invoke();
        }

        public void Cancel(int id)
        {
            lock (shown) shown.RemoveAll(s => s.Id == id);
            Changed?.Invoke();
        }

        public global::Android.Service.Notification.StatusBarNotification[] GetActiveNotifications() => Active.ToArray();

        /// <summary>The user taps a notification: its content intent is sent; an auto-cancel one goes away.</summary>
        public void Tap(int id)
        {
            var s = Active.FirstOrDefault(x => x.Id == id) ?? throw new ArgumentException("no notification " + id);
            if (s.Notification.Flags.HasFlag(NotificationFlags.AutoCancel)) Cancel(id);
            s.Notification.ContentIntent?.Send();
        }
    }
}

namespace Android.Service.Notification
{
    [Register("android/service/notification/StatusBarNotification", DoNotGenerateAcw = true)]
    public sealed class StatusBarNotification : Java.Lang.Object
    {
        internal StatusBarNotification(int id, Android.App.Notification notification) { Id = id; Notification = notification; }
        public int Id { get; }
        public Android.App.Notification Notification { get; }
    }
}

namespace Android.Media
{
    [Register("android/media/AudioAttributes", DoNotGenerateAcw = true)]
    public sealed class AudioAttributes : Java.Lang.Object { }
}

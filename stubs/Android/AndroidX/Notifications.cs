// Stand-in for AndroidX.Core.App.NotificationCompat and Android.App notifications (Mono.Android): a notification is printed as the phone would show it.
using System;
using Android.Content;

namespace AndroidX.Core.App
{
    /// <summary>
    /// Builds a notification that keeps only its title and text, and Notify prints them instead of
    /// posting to the system tray as Android does.
    /// </summary>
    public class NotificationCompat
    {
        public class Builder
        {
            string title, text;

            public Builder(Context context)
            {
            }

            public Builder SetSmallIcon(int icon)
            {
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                this.text = text;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                return this;
            }

            public Builder SetSound(Android.Net.Uri sound)
            {
                return this;
            }

            /// <summary>
            /// The intent is dropped here; the real builder launches it when the notification is
            /// tapped.
            /// </summary>
            public Builder SetContentIntent(Android.App.PendingIntent intent)
            {
                return this;
            }

            public Android.App.Notification Build()
            {
                return new Android.App.Notification { Title = title, Text = text };
            }
        }
    }
}

namespace Android.App
{
    public class Notification
    {
        internal string Title, Text;
    }

    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000
    }

    public class PendingIntent
    {
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent();
        }
    }

    public class NotificationManager
    {
        static readonly NotificationManager manager = new NotificationManager();

        public static NotificationManager FromContext(Context context)
        {
            return manager;
        }

        public void Notify(int id, Notification notification)
        {
            DeviceHost.Print("notification " + id + ": " + notification.Title + " | " + notification.Text);
        }
    }
}

/*
 * Runs as an Android service for Firebase Cloud Messaging. When an incoming message has a
 * notification payload, its title and body become a local notification that opens MainActivity
 * when tapped.
 */
using Android.App;
using Android.Media;
using AndroidX.Core.App;
using Firebase.Messaging;

namespace JigsawPuzzlesPro
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseListenerService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            base.OnMessageReceived(message);
            // GetNotification returns null for data-only messages, which post no notification.
            RemoteMessage.Notification notification = message.GetNotification();
            if (notification == null)
                return;
            
            string title = notification.Title;
            string messageBody = notification.Body;

            SendNotification(title, messageBody);
        }

        private void SendNotification(string title, string body)
        {
            var intent = new Android.Content.Intent(this, typeof(MainActivity));
            // ClearTop brings a tap back to an existing MainActivity by closing any activities
            // above it in the task.
            intent.AddFlags(Android.Content.ActivityFlags.ClearTop);
            // OneShot lets the pending intent be used only once.
            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot);
            var defaultSoundUri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
            var notificationBuilder = new NotificationCompat.Builder(this)
                .SetSmallIcon(Resource.Drawable.app_icon)
                .SetContentTitle(title)
                .SetContentText(body)
                .SetAutoCancel(true)
                .SetSound(defaultSoundUri)
                .SetContentIntent(pendingIntent);

            var notificationManager = NotificationManager.FromContext(this);
            // Every notification is posted with the fixed id 0, so each new message replaces the
            // previous one instead of adding another.
            notificationManager.Notify(0, notificationBuilder.Build());
        }
    }
}

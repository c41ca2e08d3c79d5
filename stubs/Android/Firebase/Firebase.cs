// Stand-in for Firebase (Firebase, Firebase.Iid, Firebase.Messaging): no push server; the device hands typed messages to the app's service.
using Android.App;
using Android.Content;

namespace Firebase
{
    public class FirebaseApp
    {
        static readonly FirebaseApp app = new FirebaseApp();

        public static FirebaseApp InitializeApp(Context context)
        {
            return app;
        }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        public string Token => "stand-in-token";
    }

    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh()
        {
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    public class RemoteMessage
    {
        readonly string title, body;

        // The stand-in's own: the device builds a push message from what was typed.
        public RemoteMessage(string title, string body)
        {
            this.title = title;
            this.body = body;
        }

        // Null for a data-only message.
        public Notification GetNotification()
        {
            return title == null && body == null ? null : new Notification { Title = title, Body = body };
        }

        public class Notification
        {
            public string Title { get; internal set; }
            public string Body { get; internal set; }
        }
    }
}

/*
 * Registered as an Android service for Firebase instance-ID events. When the token refreshes, it
 * reads the current token and passes it to SendRegistrationToServer.
 */
using Firebase.Iid;
using Android.App;
using Android.Util;

namespace JigsawPuzzlesPro
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FirebaseNotifications : FirebaseInstanceIdService
    {
        public override void OnTokenRefresh()
        {
            var token = FirebaseInstanceId.Instance.Token;

            SendRegistrationToServer(token);
        }

        private void SendRegistrationToServer(string token)
        {
        }
    }
}

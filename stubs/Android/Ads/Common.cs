// Stand-in for Play Services Base (Android.Gms.Common): the services are always there.
using Android.Content;

namespace Android.Gms.Common
{
    public class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context)
        {
            return ConnectionResult.Success;
        }
    }

    public class ConnectionResult
    {
        public const int Success = 0;
    }
}

/*
 * Checks and requests Android runtime permissions through the Xamarin.Forms context.
 * IsAllAppPermissionsAvailable walks the PERMISSIONS_REQUIRED set. RequestPermission asks for one
 * permission at a time under the shared REQUEST_CHECK_ALL_PERMISSIONS code, and VerifyPermissions
 * reads the grant array that comes back in the activity's permission-result callback.
 * IsAppPermissionRequired tells callers whether any of this applies on the running Android
 * version.
 */
namespace BribeRia.Droid.Permissions
{
    using Android;
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Support.V4.App;
    using Android.Support.V4.Content;
    using Xamarin.Forms;

    public abstract class PermissionUtil
    {
        /// <summary>
        /// IsAllAppPermissionsAvailable stops at the first entry here that is not granted. Adding
        /// an entry makes that check return false until the user grants the new permission too.
        /// </summary>
        public static readonly string[] PERMISSIONS_REQUIRED = new string[] {
            Manifest.Permission.ReadPhoneState,
            Manifest.Permission.AccessNetworkState,
            Manifest.Permission.AccessCoarseLocation,
            Manifest.Permission.AccessFineLocation,
            Manifest.Permission.AccessLocationExtraCommands,
            Manifest.Permission.AccessWifiState,
            Manifest.Permission.Internet,
            Manifest.Permission.ReceiveBootCompleted,
            Manifest.Permission.ReadExternalStorage,
            Manifest.Permission.WriteExternalStorage,
            Manifest.Permission.CallPhone,
            Manifest.Permission.WakeLock,
            Manifest.Permission.AccessNotificationPolicy };

        // App Permissions Code
        public const int REQUEST_CHECK_READ_PHONE_STATE = 0;
        public const int REQUEST_CHECK_ACCESS_NETWORK_STATE = 1;
        public const int REQUEST_CHECK_ACCESS_COARSE_LOCATION = 2;
        public const int REQUEST_CHECK_ACCESS_FINE_LOCATION = 3;
        public const int REQUEST_CHECK_ACCESS_LOCATION_EXTRA_COMMANDS = 4;
        public const int REQUEST_CHECK_ACCESS_WIFI_STATE = 5;
        public const int REQUEST_CHECK_PHONE_INTERNET = 6;
        public const int REQUEST_CHECK_RECEIVE_BOOT_COMPLETED = 7;
        public const int REQUEST_CHECK_READ_EXTERNAL_STORAGE = 16;
        public const int REQUEST_CHECK_WRITE_EXTERNAL_STORAGE = 17;
        public const int REQUEST_CHECK_CALL_PHONE = 18;
        public const int REQUEST_CHECK_WAKE_LOCK = 19;
        public const int REQUEST_CHECK_ACCESS_NOTIFICATION_POLICY = 20;
        public const int REQUEST_CHECK_LOCATION_SETTINGS = 257;
        public const int REQUEST_CHECK_FLOATING_WIDGET = 5469;

        // Main Consolidated Permission Code
        public const int REQUEST_CHECK_ALL_PERMISSIONS = 2457;

        public static bool IsAppPermissionAvailable(string permission)
        {
            if (ContextCompat.CheckSelfPermission(Forms.Context, permission) != Permission.Granted)
            {
                return false;
            }
            else
                return true;
        }

        public static void RequestPermission(string permission)
        {
            var context = Xamarin.Forms.Forms.Context as Activity;
            // Every single-permission request is tagged with REQUEST_CHECK_ALL_PERMISSIONS rather
            // than the permission's own code. The result handler must therefore match on that
            // shared code and cannot tell requests apart by it.
            ActivityCompat.RequestPermissions(context, new[] { permission }, REQUEST_CHECK_ALL_PERMISSIONS);
        }

        public static bool IsAppPermissionRequired()
        {
            // Below Android 6.0 (API 23, M), permissions are granted at install time, so runtime
            // checks and requests are unnecessary and this returns false.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                return false;
            }
            return true;
        }
        public static bool IsAllAppPermissionsAvailable()
        {
            foreach (var permission in PermissionUtil.PERMISSIONS_REQUIRED)
            {
                if (ContextCompat.CheckSelfPermission(Forms.Context, permission) != Permission.Granted)
                {
                    return false;
                }

            }
            return true;
        }

        public static bool VerifyPermissions(Permission[] grantResults)
        {

            // Android delivers an empty result array when a permission request is interrupted or
            // cancelled. An empty array therefore counts as not granted rather than as trivially
            // all granted.
            if (grantResults.Length < 1)
            {
                return false;
            }

            // Verify that each required permission has been granted, otherwise return false.
            foreach (var result in grantResults)
            {
                if (result != Permission.Granted)
                {
                    return false;
                }
            }
            return true;
        }
    }
}

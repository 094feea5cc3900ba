/*
 * Launcher screen that gathers the runtime permissions listed in PermissionUtil before opening
 * MainActivity. The trip and vehicle numbers received in the launching intent are kept in fields,
 * because the permission result arrives later in a separate callback. Each path that proceeds
 * builds the same MainActivity intent, and it copies both extras only when both are non-empty. If
 * any permission is denied, a dialog names the denied permissions, and its OK button closes this
 * screen without starting MainActivity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using BribeRia.Droid.Permissions;
using System;
using System.Collections;
using System.Text;

namespace BribeRia.Droid
{
    /// <summary>
    /// The splash finishes once it starts the main screen, so pressing Back from the main screen
    /// never returns here. It is not NoHistory: that would end it under the permission screen,
    /// and the permission result would never arrive.
    /// </summary>
    [Activity(Label = "One Transport", MainLauncher = true, Theme = "@style/Theme.Splash")]
    public class SplashActivity : Activity, ActivityCompat.IOnRequestPermissionsResultCallback
    {

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The vehicle number is read only when a trip number is present, so otherwise it stays
            // null and nothing is forwarded.
            tripnumber = Intent.GetStringExtra("tripnumber");
            if (!string.IsNullOrEmpty(tripnumber))
            {
                vehiclenumber = Intent.GetStringExtra("vehiclenumber");
            }
            // The request goes ahead only when PermissionUtil reports that one is required and at
            // least one listed permission is not granted; otherwise the main screen opens at once.
            if (PermissionUtil.IsAppPermissionRequired() && !IsAllAppPermissionsAvailable())
            {
                SetAppPermissions();
            }
            else
            {
                Intent mainIntent = new Intent(Application.Context, typeof(MainActivity));
                // Extras go forward only as a pair: trip "T1" with an empty vehicle number opens
                // the main screen with no extras.
                if (!string.IsNullOrEmpty(tripnumber) && !string.IsNullOrEmpty(vehiclenumber))
                {
                    mainIntent.PutExtra("tripnumber", tripnumber);
                    mainIntent.PutExtra("vehiclenumber", vehiclenumber);
                }
                StartActivity(mainIntent);
                Finish();
            }
        }

        private void SetAppPermissions()
        {
            try
            {
                // Only the permissions not yet granted are collected, so the system prompt asks
                // for just those.
                ArrayList missingPermissions = new ArrayList();
                foreach (String permission in PermissionUtil.PERMISSIONS_REQUIRED)
                {
                    if (ContextCompat.CheckSelfPermission(this, permission) != Android.Content.PM.Permission.Granted)
                    {
                        missingPermissions.Add(permission);
                    }
                }

                // An empty list means everything became granted between the two checks, so this
                // takes the same path as the else branch in OnCreate.
                if (missingPermissions != null && missingPermissions.Count == 0)
                {
                    Intent mainIntent = new Intent(Application.Context, typeof(MainActivity));
                    if (!string.IsNullOrEmpty(tripnumber) && !string.IsNullOrEmpty(vehiclenumber))
                    {
                        mainIntent.PutExtra("tripnumber", tripnumber);
                        mainIntent.PutExtra("vehiclenumber", vehiclenumber);
                    }
                    StartActivity(mainIntent);
                    Finish();
                }
                else
                {
                    // RequestPermissions needs a typed String[], so the ArrayList is converted
                    // with the element type. The answer arrives in OnRequestPermissionsResult
                    // under REQUEST_CHECK_ALL_PERMISSIONS.
                    ActivityCompat.RequestPermissions(this, (String[])missingPermissions.ToArray(typeof(String)), PermissionUtil.REQUEST_CHECK_ALL_PERMISSIONS);
                }
            }
            catch (Exception ex)
            {
                // If checking or requesting throws, the app still proceeds to the main screen
                // without asking for permissions.
                Intent mainIntent = new Intent(Application.Context, typeof(MainActivity));
                if (!string.IsNullOrEmpty(tripnumber) && !string.IsNullOrEmpty(vehiclenumber))
                {
                    mainIntent.PutExtra("tripnumber", tripnumber);
                    mainIntent.PutExtra("vehiclenumber", vehiclenumber);
                }
                StartActivity(mainIntent);
                Finish();
            }
        }
        private bool IsAllAppPermissionsAvailable()
        {
            // Returns false at the first permission that is not granted, and returns true for an
            // empty list.
            foreach (String permission in PermissionUtil.PERMISSIONS_REQUIRED)
            {
                if (ContextCompat.CheckSelfPermission(this, permission) != Android.Content.PM.Permission.Granted)
                {
                    return false;
                }
            }
            return true;
        }
        public override async void OnRequestPermissionsResult(int requestCode, String[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            try
            {
                switch (requestCode)
                {
                    case PermissionUtil.REQUEST_CHECK_ALL_PERMISSIONS:
                        StringBuilder sb = new StringBuilder();
                        // grantResults is read at the same index as permissions, so the two arrays
                        // are expected to be the same length.
                        for (int i = 0, len = permissions.Length; i < len; i++)
                        {
                            String permission = permissions[i];
                            if (grantResults[i] != Android.Content.PM.Permission.Granted)
                            {
                                if (permission != null && !String.IsNullOrEmpty(permission))
                                {
                                    // Keeps only the text after the last dot, so
                                    // "android.permission.CAMERA" becomes "CAMERA". A name with no
                                    // dot gives index -1 + 1 = 0 and is kept whole.
                                    sb.Append(permission.Substring(permission.LastIndexOf('.') + 1));
                                    sb.Append(",\r\n");
                                }
                            }
                        }
                        // A non-empty builder means at least one denial. An empty one means every
                        // permission was granted, or the arrays were empty, and the main screen
                        // opens.
                        if (sb != null && !String.IsNullOrEmpty(sb.ToString()))
                        {
                            try
                            {
                                Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(this);
                                Android.App.AlertDialog alert = dialog.Create();
                                alert.SetTitle("Permission Denied for One Transport");
                                alert.SetMessage("Below permissions were denied, Hence app will be closed : \n" + sb.ToString());
                                alert.SetButton("OK", OnOKClick);
                                // Tapping outside does not dismiss the dialog, which leaves OK as
                                // the way to close it.
                                alert.SetCanceledOnTouchOutside(false);
                                alert.Show();
                            }
                            catch
                            {

                            }
                        }
                        else
                        {
                            Intent mainIntent = new Intent(Application.Context, typeof(MainActivity));
                            if (!string.IsNullOrEmpty(tripnumber) && !string.IsNullOrEmpty(vehiclenumber))
                            {
                                mainIntent.PutExtra("tripnumber", tripnumber);
                                mainIntent.PutExtra("vehiclenumber", vehiclenumber);
                            }
                            StartActivity(mainIntent);
                            Finish();
                        }
                        // Returning here skips the base call and the main-screen start below,
                        // which serve only other request codes.
                        return;
                }
                // Any other request code is passed to the base class, and then the main screen is
                // opened anyway.
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                {
                    Intent mainIntent = new Intent(Application.Context, typeof(MainActivity));
                    if (!string.IsNullOrEmpty(tripnumber) && !string.IsNullOrEmpty(vehiclenumber))
                    {
                        mainIntent.PutExtra("tripnumber", tripnumber);
                        mainIntent.PutExtra("vehiclenumber", vehiclenumber);
                    }
                    StartActivity(mainIntent);
                    Finish();
                }
            }
            catch (Exception ex)
            {
                // After an exception, the main screen is started only for this activity's own
                // request code.
                if (requestCode == PermissionUtil.REQUEST_CHECK_ALL_PERMISSIONS)
                {
                    Intent mainIntent = new Intent(Application.Context, typeof(MainActivity));
                    if (!string.IsNullOrEmpty(tripnumber) && !string.IsNullOrEmpty(vehiclenumber))
                    {
                        mainIntent.PutExtra("tripnumber", tripnumber);
                        mainIntent.PutExtra("vehiclenumber", vehiclenumber);
                    }
                    StartActivity(mainIntent);
                    Finish();
                }
            }
        }
        /// <summary>
        /// Ends the splash without starting MainActivity, which matches the dialog's message that
        /// the app will close.
        /// </summary>
        void OnOKClick(object sender, DialogClickEventArgs e)
        {
            try
            {
                Finish();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Set in OnCreate and read again in the permission callback, which is why they are fields
        /// rather than locals.
        /// </summary>
        private string tripnumber = null;
        private string vehiclenumber = null;
    }
}

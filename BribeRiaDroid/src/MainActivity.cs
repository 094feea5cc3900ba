/*
 * Hosts the Xamarin.Forms app on Android and wires platform services into it. It also provides a
 * renderer that backs CustomRadioButton with a native radio button. On creation the activity
 * initializes Forms and maps. It starts the SMS retriever only when the launch intent carries no
 * trip number. loadApplicationAfterUserPermissions then loads local data, registers receivers,
 * subscribes to the "CommonReceiver" message, asks for overlay and notification-policy access, and
 * builds App with or without the trip and vehicle numbers. Results from those settings screens
 * come back through OnActivityResult, keyed by PermissionUtil request codes, and the Firebase
 * token is cached in a static field that background tasks fill.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Runtime;
using System.Threading.Tasks;
using Firebase.Iid;
using Android.Util;
using BribeRia.Interfaces;
using System;
using BribeRia.Droid.Permissions;
using Java.IO;
using BribeRia.HelperClasses;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using BribeRia.ModelClasses;
using BribeRia.TcpListener;
using Android.Provider;
using Android.Locations;
using Android.Gms.Common;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Com.Google.Android.Gms.Auth.Api.Phone;

[assembly: ExportRenderer(typeof(CustomRadioButton), typeof(BribeRia.Droid.RadioButtonRenderer))]

namespace BribeRia.Droid
{
    /// <summary>
    /// Listing ScreenSize and Orientation in ConfigurationChanges means the activity handles those
    /// changes itself instead of being recreated, so OnCreate and its receiver registration do not
    /// run again on rotation.
    /// </summary>
    [Activity(Icon = "@drawable/caricon", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : FormsAppCompatActivity, IBackgroundPushClient, IFirebaseNotificationManager, ActivityCompat.IOnRequestPermissionsResultCallback, ICommonReceiver
    {
        /// <summary>
        /// Filled lazily from Forms.Context by several methods, and used for GetString and toasts.
        /// After Forms.Init, Forms.Context refers to this activity.
        /// </summary>
        private Activity _activity = null;
        #region Android Broadcast receivers 
        BroadcastReceiver GeofenceReceiver;
        #endregion

        #region Variables
        /// <summary>
        /// Static so the cached token outlives any single activity instance. Background refresh
        /// tasks write it, and CurrentInstanceToken reads it.
        /// </summary>
        private static string _currentFirebaseInstanceToken = string.Empty;
        private const string TAG = "MainActivity";
        /// <summary>
        /// Copied from the launching intent's "tripnumber" extra. Null marks a normal launch, which
        /// starts SMS retrieval and builds App with nulls. A value skips SMS retrieval and opens
        /// App on that trip.
        /// </summary>
        private string tripnumber = null;
        #endregion

        #region Properties
        
        /// <summary>
        /// Returns only the cached value, not a fresh query. It stays empty until a refresh task
        /// has finished, whereas GetCurrentInstanceToken asks FirebaseInstanceId directly.
        /// </summary>
        public static string CurrentInstanceToken
        {
            get
            {
                return _currentFirebaseInstanceToken;
            }
            internal set
            {
                _currentFirebaseInstanceToken = value;
            }
        }
        #endregion
        #region Constructors
        public MainActivity()
        {


        }
        #endregion
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // FormsAppCompatActivity uses these layouts when Forms is initialized, so they are
            // assigned before Forms.Init.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            Forms.Init(this, bundle);
            // The shared code reaches Firebase through IFirebaseNotificationManager: this running activity.
            DependencyService.RegisterSingleton<IFirebaseNotificationManager>(this);

            Xamarin.FormsMaps.Init(this, bundle);

            Context context = this.ApplicationContext;
            // Stores the package's VersionName string, not its numeric version code.
            App.AppVersionCode = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName.ToString();

            tripnumber = this.Intent.GetStringExtra("tripnumber");
            if (tripnumber == null)
            {
                startSmsRetriever(context);
            }
            // Called on both launch paths right after the optional SMS retriever start; nothing
            // here waits for a permission answer first.
            loadApplicationAfterUserPermissions();
        }

        private void startSmsRetriever(Context context)
        {
            // Begins a Play Services SMS Retriever session and attaches this class's success and
            // failure listeners to the returned task.
            SmsRetrieverClient client = SmsRetriever.GetClient(context);
            Android.Gms.Tasks.Task task = client.StartSmsRetriever();
            task.AddOnSuccessListener(new SuccessListener());
            task.AddOnFailureListener(new FailureListener());
        }
        private void loadApplicationAfterUserPermissions()
        {
            // Local SQLite data is loaded and the location manager initialized before receivers,
            // subscriptions and LoadApplication. The cast requires the registered
            // IOTLocationService to be an OTLocationService, or it throws InvalidCastException.
            App.Database.SetdatafromSQLLite();
            ((OTLocationService)DependencyService.Get<IOTLocationService>()).InitializeLocationManager();
            RegisterReceivers(true);
            SubscribeCommonReceivers();
            // Keeps the display awake while this activity's window is shown.
            this.Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);

            // Converts pixels to density-independent units, truncating to int. For example, 1080 x
            // 1920 pixels at density 3.0 gives 360 x 640.
            App.ScreenSize = new Xamarin.Forms.Size((int)(Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density), (int)(Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density));
            // Either call may open a system settings screen for a result. Both answers come back
            // later to OnActivityResult, while startup continues without waiting.
            RegisterFloatingIconService();
            RegisterNotificationPolicy();
            StartPushingMissedDataToServer();

            if (tripnumber != null)
            {
                // A trip launch passes the trip and vehicle numbers from the intent extras to App;
                // a normal launch passes two nulls.
                string vehiclenumber = this.Intent.GetStringExtra("vehiclenumber");
                LoadApplication(new App(tripnumber, vehiclenumber));
            }
            else
            {
                if (_activity == null)
                {
                    _activity = Forms.Context as Activity;
                }
                LoadApplication(new App(null, null));
            }

        }
        private void RegisterNotificationPolicy()
        {

            try
            {
                // The settings page is opened only when PermissionUtil reports that runtime
                // permissions apply and access is not yet granted. Any exception is caught, so
                // startup goes on regardless.
                if (PermissionUtil.IsAppPermissionRequired() && !GetMobileDetails.IsNotificationPolicyAccessGranted())
                {
                    Android.Content.Intent intent = new Android.Content.Intent(
                        "android.settings.NOTIFICATION_POLICY_ACCESS_SETTINGS");

                    StartActivityForResult(intent, PermissionUtil.REQUEST_CHECK_ACCESS_NOTIFICATION_POLICY);
                }
            }
            catch (Exception ex)
            {

            }

        }

        private void StartPushingMissedDataToServer()
        {
            DependencyServicesHelper.StartTimers();   
        }

        public  void InitFirebaseTokenService()
        {
            // Does nothing once a token is cached, so repeated calls after a successful refresh
            // are no-ops.
            if (string.IsNullOrEmpty(_currentFirebaseInstanceToken))
            {
                // The refresh goes ahead only when the google_app_id resource equals this fixed
                // string. Any other value throws before the background work starts.
                if (!this.GetString(Resource.String.google_app_id).Equals("1:000000000000:android:0000000000000000"))
                {
                    throw new System.Exception("Invalid JSON Received");
                }
                Log.Debug(TAG, "google app id: " + GetString(Resource.String.google_app_id));
                // The token is assigned inside the task, so this method returns before it is set.
                // A caller reading CurrentInstanceToken straight afterwards may still see an empty
                // string.
                Task.Run(() =>
                {
                    var instance = FirebaseInstanceId.Instance;
                    // Deleting the instance id first invalidates the old token, so the GetToken
                    // that follows issues a fresh one. Instance.Token is read afterwards for the
                    // cache.
                    instance.DeleteInstanceId();
                    instance.GetToken(GetString(Resource.String.google_gcm_senderid), "FCM");
                    Log.Debug(TAG, "Instance token refreshed.");
                    _currentFirebaseInstanceToken = FirebaseInstanceId.Instance.Token;


                });

            }
        }

        public void InitializeFirebaseMessagingService(string mobilenumber, bool isNewTokenNeeded)
        {
            if (_activity == null)
            {
                _activity = Forms.Context as Activity;
            }
            // Refreshes when no token is cached or the caller forces it. The non-short-circuit |
            // evaluates both operands, which here are plain reads.
            if (string.IsNullOrEmpty(_currentFirebaseInstanceToken) | isNewTokenNeeded)
            {
                // Same fixed app-id check as InitFirebaseTokenService, but this path throws a
                // Java.Lang.Exception.
                if (!_activity.GetString(Resource.String.google_app_id).Equals("1:000000000000:android:0000000000000000"))
                {
                    throw new Java.Lang.Exception("Invalid JSON Received");
                }


                Log.Debug(TAG, "google app id: " + _activity.GetString(Resource.String.google_app_id));
                Task.Run(() =>
                {
                    var instance = FirebaseInstanceId.Instance;
                    instance.DeleteInstanceId();
                    instance.GetToken(_activity.GetString(Resource.String.google_gcm_senderid), "FCM");
                    Log.Debug(TAG, "Instance token refreshed.");
                    
                    // GetToken runs a second time, and this returned value is the one cached and
                    // posted.
                    _currentFirebaseInstanceToken = instance.GetToken(_activity.GetString(Resource.String.google_gcm_senderid), "FCM");
                    HttpHelper httpPost = new HttpHelper();
                    // The server call's bool picks which toast appears. Toasts go through
                    // RunOnUiThread because this lambda runs on a thread-pool thread.
                    bool isInserted = httpPost.PostInstanceTokenToServer(mobilenumber, _currentFirebaseInstanceToken);
                    if (isInserted)
                    {
                        RunOnUiThread(() => Toast.MakeText(this, "Registered for Notifications.", ToastLength.Long).Show());
                    }
                    else
                    {
                        RunOnUiThread(() => Toast.MakeText(this, "Some Error has Occured.", ToastLength.Long).Show());
                    }

                });

            }
        }

        public void RegisterFloatingIconService()
        {

            // Before API 23 there is no runtime overlay check, so the service starts directly.
            // From API 23 on, Settings.CanDrawOverlays decides between starting the service and
            // sending the user to the overlay settings page.
            if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.M)
            {
                try
                {
                    this.StartService(new Intent(this, typeof(FloatingWidgetService)));
                }
                catch
                {

                }
            }
            else
            {
                try
                {
                    if (!Settings.CanDrawOverlays(this))
                    {
                        // The "package:" URI opens the overlay setting for this app. If the user
                        // grants it, OnActivityResult starts the service under
                        // REQUEST_CHECK_FLOATING_WIDGET.
                        Intent myIntent = new Intent(Settings.ActionManageOverlayPermission, Android.Net.Uri.Parse("package:" + this.PackageName));
                        StartActivityForResult(myIntent, PermissionUtil.REQUEST_CHECK_FLOATING_WIDGET);
                    }
                    else
                    {
                        try
                        {
                            if (Settings.CanDrawOverlays(this))
                            {
                                this.StartService(new Intent(this, typeof(FloatingWidgetService)));
                            }
                        }
                        catch
                        {

                        }
                    }
                }
                catch(Exception ex)
                {

                }
            }




        }

        /// <summary>
        /// Returns true only when Play Services reports Success. A user-resolvable error toasts
        /// Play Services' own error text. Any other error toasts "not supported" and finishes this
        /// activity, and both failure paths return false.
        /// </summary>
        public bool IsPlayServicesAvailable()
        {
            if (_activity == null)
            {
                _activity = Forms.Context as Activity;
            }
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(_activity);
            if (resultCode != ConnectionResult.Success)
            {
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                    Toast.MakeText(_activity, GoogleApiAvailability.Instance.GetErrorString(resultCode), ToastLength.Short).Show();
                else
                {
                    Toast.MakeText(_activity, "This device is not supported", ToastLength.Short).Show();
                    Finish();
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Reads the live token from FirebaseInstanceId, which can differ from the cached
        /// CurrentInstanceToken while a refresh is in flight.
        /// </summary>
        public string GetCurrentInstanceToken()
        {
            return FirebaseInstanceId.Instance.Token;
        }
        /// <summary>
        /// Unregisters every receiver that OnCreate registered, and its "CommonReceiver"
        /// subscription, and sends the screen-on message to the floating icon, before the base
        /// class tears down the activity.
        /// </summary>
        protected override void OnDestroy()
        {
            RegisterReceivers(false);
            MessagingCenter.Unsubscribe<ICommonReceiver, int>(this, "CommonReceiver");
            EnableDisableScreenFloatingIcon(true);
            base.OnDestroy();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            
        }
        public void InitPushTrackingData()
        {

        }

        #region Private member functions
        /// <summary>
        /// The same seven calls run with true from loadApplicationAfterUserPermissions and with
        /// false from OnDestroy, so each registration has a matching unregistration.
        /// </summary>
        private void RegisterReceivers(bool IsRegisterNeeded)
        {
            GetMobileDetails.RegisterGPS(IsRegisterNeeded);
            GetMobileDetails.RegisterGPRS(IsRegisterNeeded);
            GetMobileDetails.RegisterOnResumeReceiver(IsRegisterNeeded);
            GetMobileDetails.RegisterOnSleepReceiver(IsRegisterNeeded);
            GetMobileDetails.RegisterGeofenceReceiver(IsRegisterNeeded);
            GetMobileDetails.RegisterOverSpeedReceiver(IsRegisterNeeded);
            GetMobileDetails.RegisterRetrieverSMS(IsRegisterNeeded);
        }


        #endregion
        /// <summary>
        /// Declared async void: the await in the location branch hands control back to Android
        /// while the dialog stays up. Exceptions thrown after the await are caught by the try here,
        /// not by any caller.
        /// </summary>
        protected async override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            try
            {
                switch (requestCode)
                {
                    case PermissionUtil.REQUEST_CHECK_LOCATION_SETTINGS:
                        // Result codes other than Ok and Canceled fall through with no action.
                        switch (resultCode)
                        {
                            case Result.Ok:

                                AlertDialog.Builder dialog = new AlertDialog.Builder(this);
                                AlertDialog alert = dialog.Create();
                                alert.SetTitle("GPS Connectivity");
                                alert.SetMessage("Enabling GPS Connectivity. Please Wait...");
                                alert.Show();
                                alert.SetCanceledOnTouchOutside(false);
                                // The dialog can't be dismissed by an outside touch. It closes
                                // after 3600 ms, and the success message follows.
                                await Task.Delay(3600);
                                alert.Cancel();
                                DependencyServicesHelper.ShowMessage("You have successfully enabled Google Location Services");
                                break;
                            case Result.Canceled:
                                DependencyServicesHelper.ShowMessage("You have aborted  Google Location Services. App will be Closed");
                                GetMobileDetails.CloseApplication();
                                break;
                        }
                        break;
                    // CanDrawOverlays is checked again and resultCode is ignored, because
                    // returning from the overlay settings page does not show whether the user
                    // granted access.
                    case PermissionUtil.REQUEST_CHECK_FLOATING_WIDGET:
                        if (Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.M)
                        {

                            try
                            {
                                if (Settings.CanDrawOverlays(this))
                                {
                                    this.StartService(new Intent(this, typeof(FloatingWidgetService)));
                                }
                            }
                            catch
                            {

                            }
                        }
                        break;
                    case PermissionUtil.REQUEST_CHECK_ACCESS_NOTIFICATION_POLICY:
                        if (Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.M)
                        {

                            try
                            {
                                if (!GetMobileDetails.IsNotificationPolicyAccessGranted())
                                {
                                }
                            }
                            catch
                            {

                            }
                        }
                        break;
                }
            }
            catch (System.Exception ex)
            {

            }

        }
        /// <summary>
        /// One AlertDialog is created up front and captured by the handler, so every message reuses
        /// the same dialog. The subscription is removed in OnDestroy with the same sender type and
        /// key.
        /// </summary>
        private void SubscribeCommonReceivers()
        {
            //Geofence
            AlertDialog.Builder dialog = new AlertDialog.Builder(this);
            AlertDialog alert = dialog.Create();
            alert.SetTitle("GPS Connectivity");
            alert.SetMessage("Enabling GPS Connectivity. Please Wait...");

            //common receiver
            MessagingCenter.Subscribe<ICommonReceiver, int>(this, "CommonReceiver", async (context, args) =>
            {
                // The int payload is compared against TypeofReceiver values converted with
                // Convert.ToInt32. Network error and restored messages toggle
                // Network.Instance.IsNetworkError, and values matching no branch are ignored.
                if (args == Convert.ToInt32(Constants.TypeofReceiver.NETWORK_ERROR_BROADCAST_RECEIVER))
                {
                    Network.Instance.IsNetworkError = true;
                }
                else if (args == Convert.ToInt32(Constants.TypeofReceiver.ENABLE_LOCATION_ERROR_BROADCAST_RECEIVER))
                {
                    // This branch shows the dialog and the closing message but never cancels the
                    // dialog.
                    alert.Show();
                    DependencyServicesHelper.ShowMessage("You have aborted  Google Location Services. App will be Closed");
                }
                else if (args == Convert.ToInt32(Constants.TypeofReceiver.NETWORK_RESTORED_BROADCAST_RECEIVER))
                {
                    Network.Instance.IsNetworkError = false;
                }
                else if (args == Convert.ToInt32(Constants.TypeofReceiver.PROVIDERS_CHANGED_BROADCAST_RECEIVER))
                {
                    // Title and message are set again before showing, giving the same 3600 ms
                    // dialog sequence as the location-settings result in OnActivityResult.
                    alert.SetTitle("GPS Connectivity");
                    alert.SetMessage("Enabling GPS Connectivity. Please Wait...");
                    alert.Show();
                    alert.SetCanceledOnTouchOutside(false);
                    await Task.Delay(3600);
                    alert.Cancel();
                }
            });
        }


        /// <summary>
        /// Sends true as SCREEN_ON and false as SCREEN_OFF on the "ScreenReceiver" key, to whatever
        /// has subscribed to it. Exceptions from Send are caught.
        /// </summary>
        private void EnableDisableScreenFloatingIcon(bool value)
        {
            try
            {
                if (value)
                {
                    MessagingCenter.Send<ICommonReceiver, int>(this, "ScreenReceiver", Convert.ToInt32(Constants.TypeofReceiver.SCREEN_ON_BROADCAST_RECEIVER));
                }
                else
                {
                    MessagingCenter.Send<ICommonReceiver, int>(this, "ScreenReceiver", Convert.ToInt32(Constants.TypeofReceiver.SCREEN_OFF_BROADCAST_RECEIVER));
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Derives from Java.Lang.Object so the Java task object can hold and call it through an
        /// Android callable wrapper; FailureListener does the same.
        /// </summary>
        private class SuccessListener : Java.Lang.Object, Android.Gms.Tasks.IOnSuccessListener
        {
            public void OnSuccess(Java.Lang.Object result)
            {

                try
                {

                }
                catch
                {

                }
            }
        }

        private class FailureListener : Java.Lang.Object, Android.Gms.Tasks.IOnFailureListener
        {
            public void OnFailure(Java.Lang.Exception ex)
            {

                try
                {

                }
                catch
                {

                }
            }
        }
    }


    /// <summary>
    /// Registered for CustomRadioButton by the ExportRenderer attribute at the top. It keeps the
    /// native control and the Forms element in two-way sync: native CheckedChange writes
    /// Element.Checked, and element PropertyChanged writes Checked and Text back to the control.
    /// </summary>
    public class RadioButtonRenderer : ViewRenderer<CustomRadioButton, Android.Widget.RadioButton>
    {
        /// <summary>
        /// Taken from Forms.Context and used only to resolve color resources for the text and tint.
        /// </summary>
        private Android.App.Activity _activity;
        protected override void OnElementChanged(ElementChangedEventArgs<CustomRadioButton> e)
        {
            base.OnElementChanged(e);


            // Unsubscribe from event handlers and cleanup any resources
            if (e.OldElement != null)
            {
                // Detaches from the previous element so its property changes no longer update this
                // control.
                e.OldElement.PropertyChanged -= ElementOnPropertyChanged;
            }
            // Detached (disposed) renderers have no new element to show.
            if (e.NewElement == null)
            {
                return;
            }

            if (_activity == null)
            {
                _activity = (Activity)Forms.Context;
            }



            // The native control is created once per renderer and reused when the element changes,
            // so the CheckedChange handler is attached only once.
            if (Control == null)
            {
                // ButtonTintList is only available from Lollipop on, so earlier versions keep the
                // default button tint.
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Lollipop)
                {
                    var radButton = new Android.Widget.RadioButton(Context);
                    {
                        radButton.CheckedChange += radButton_CheckedChange;
                        radButton.ButtonTintList = GetColorStateList();
                    }
                    SetNativeControl(radButton);
                }
                else
                {
                    var radButton = new Android.Widget.RadioButton(Context);
                    {
                        radButton.CheckedChange += radButton_CheckedChange;
                    }
                    SetNativeControl(radButton);
                }
            }
            // Copies the initial values before subscribing, so the control starts matched to the
            // element.
            Control.Text = e.NewElement.Text;
            Control.Checked = e.NewElement.Checked;
            Control.SetTextColor(_activity.Resources.GetColor(Resource.Color.colorSecondaryDark));
            // Subscribe to event handlers
            Element.PropertyChanged += ElementOnPropertyChanged;
        }

        private ColorStateList GetColorStateList()
        {
            // Android uses the first state set that matches. The negated StateEnabled attribute
            // selects disabled views (colorSecondaryDark), and the second entry selects enabled
            // ones (colorPrimary).
            return new ColorStateList(new int[][]{
                                          new int[]{-Android.Resource.Attribute.StateEnabled}, //disabled
                                          new int[]{ Android.Resource.Attribute.StateEnabled}  //enabled
                                        },
                new int[] {_activity.Resources.GetColor(Resource.Color.colorSecondaryDark),//disabled
                          _activity.Resources.GetColor(Resource.Color.colorPrimary)} //enabled
            );
        }
        private void radButton_CheckedChange(object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs e)
        {
            // Setting Element.Checked raises PropertyChanged, which writes the same value back to
            // Control.Checked. A CompoundButton does not raise CheckedChange again for an
            // unchanged value, so the round trip ends there.
            Element.Checked = e.IsChecked;
        }

        void ElementOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Checked and Text are mirrored; other element properties do not reach the native
            // control after creation.
            switch (e.PropertyName)
            {
                case "Checked":
                    Control.Checked = Element.Checked;
                    break;
                case "Text":
                    Control.Text = Element.Text;
                    break;
            }
        }
    }


}

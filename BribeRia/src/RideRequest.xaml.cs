/*
 * Shows one incoming ride request and lets the driver accept or reject it. The constructor stores
 * the trip number and driver mobile number and subscribes to the "CommonReceiver" message channel,
 * which drives the network and location banner. BindDetailsToPageOnAppearing validates the device,
 * fetches the trip JSON for TripNo, and on the main thread fills RideReqObj, the map, the times
 * and the SLA text, then binds the page to itself. Accept and Reject share the IsSubmitted flag,
 * which lets one confirmation panel open at a time. Reject YES can wait for connectivity before
 * ExecuteRejectRide reads a GPS fix, logs the rejection and turns the returned code into
 * navigation or a popup.
 */
using BribeRia.ModelClasses;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using BribeRia.PopupClasses;
using BribeRia.HelperClasses;
using System.Threading.Tasks;
using Xamarin.Forms.Maps;
using BribeRia.ConfigurationClass;
using Android.Locations;
using System.Text;
using BribeRia.Interfaces;
using BribeRia.XamlFiles;
using Rg.Plugins.Popup.Services;
using System.Linq;

namespace BribeRia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RideRequest : ContentPage, INotifyPropertyChanged
    {
        #region PropertyGlobals
        //for the label distance minutes
        public TripDetailsViewModel objtrips { get; set; }
        /// <summary>
        /// Set by the constructor; appended to the GetRideDetails service path and passed on to
        /// TripDetails and the success messages.
        /// </summary>
        public string TripNo { get; set; } = string.Empty;
        /// <summary>
        /// Built from the associate count and the ride type, e.g. three associates on a "drop" ride
        /// give "3 Drop point" followed by whatever CommonUtility.Append_S(3) returns.
        /// </summary>
        public string pickdroppoints { get; set; } = string.Empty;
        public string lblSource { get; set; } = string.Empty;
        public string lblDestination { get; set; } = "";
        /// <summary>
        /// Sent with ReasonId to AcceptRejectRideLogService when the trip is rejected.
        /// </summary>
        public string reason = string.Empty;
        public string lblstarttime { get; set; } = string.Empty;
        public string lblendtime { get; set; } = string.Empty;
        /// <summary>
        /// Replaced by Summary.StartTime, then parsed with Convert.ToDateTime only for its hour and
        /// minute, so it must hold a parseable time such as the default "00:00".
        /// </summary>
        public string StartRideTime { get; set; } = "00:00";
        /// <summary>
        /// Readable form of RejectSLA, built in BindDetailsToPageOnAppearing; it stays empty when
        /// the SLA setting is empty.
        /// </summary>
        public string SLAtext = string.Empty;
        public string drivermobilenumber { get; set; } = string.Empty;
        public string RideType { get; set; } = string.Empty;
        /// <summary>
        /// True unless the lower-cased RideType differs from "pickup"; any other type is handled as
        /// a drop ride.
        /// </summary>
        public bool IsPickType = true;
        /// <summary>
        /// Minutes read from a temp field, "Reject_SLA_PickUp" or "Reject_SLA_Drop" depending on
        /// the ride type; stored as "0" when that field is empty.
        /// </summary>
        public string RejectSLA { get; set; }
        public int totalTolls = 0;
        /// <summary>
        /// Added as seconds to the first associate's time to get the end time of a drop ride.
        /// </summary>
        public double totalduration;
        public double totaldistance;


        //bind images
        public string SourceImg { get; set; } = "arrivalicon.png";
        public string DestinationImg { get; set; } = "departingicon.png";
        public string ArrowImg { get; set; } = "arrow1.png";

        public bool CheckedID = false;

        /// <summary>
        /// Backing field of RideReqObj; it starts as an empty ViewData so bindings have an object
        /// before the service reply arrives.
        /// </summary>
        ViewData data = new ViewData();

        private Dictionary<int, string> myList;

        /// <summary>
        /// The setter raises a change notification on every assignment, even when the same
        /// dictionary is set again.
        /// </summary>
        public Dictionary<int, string> MyList
        {
            get
            {
                return myList;
            }
            set
            {
                myList = value;
                NotifyPropertyChanged();
            }
        }

        int selectedIndex;

        /// <summary>
        /// Raises a change notification only when the index actually changes; setting the same
        /// value returns without notifying.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                if (value != selectedIndex)
                {
                    selectedIndex = value;
                    NotifyPropertyChanged();
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Sent as text with the rejection log call, next to the free-text reason.
        /// </summary>
        int ReasonId = 0;

        //bind the response data on appearing
        public ViewData RideReqObj
        {
            get { return data; }
            set
            {
                data = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Shared guard for the Accept and Reject flows: set when either confirmation opens, and
        /// cleared by the NO handlers and after the reject completes, so a second tap cannot open
        /// another panel.
        /// </summary>
        bool IsSubmitted = false;
        /// <summary>
        /// Result of GetMobileDetails.BasicValidations: empty means the checks passed; otherwise it
        /// holds an error code that is compared with constants or parsed with Convert.ToInt32.
        /// </summary>
        public string err = string.Empty;
        public string dataa = string.Empty;
        public List<double> Latitude = new List<double>();
        public List<double> Longitude = new List<double>();

        public int totalpickdrop;

        CustomMap map;
        /// <summary>
        /// Created in BindDetailsToPageOnAppearing and used for the service call, parsing the trip
        /// JSON and the exception logging in the handlers.
        /// </summary>
        HttpHelper helper;
        /// <summary>
        /// Code returned by AcceptRejectRideLogService; ExecuteRejectRide maps each value to a page
        /// or a popup.
        /// </summary>
        public int result;
        /// <summary>
        /// Time from now until the ride start, computed from RideSchedule.selectedDate plus the
        /// start time's hour and minute; it is negative once the start has passed.
        /// </summary>
        TimeSpan diff;
        /// <summary>
        /// The facility is the trip destination on a pick-up ride and the trip source on a drop
        /// ride; see the map branch in BindDetailsToPageOnAppearing.
        /// </summary>
        public double facilitylat;
        public double facilitylng;

        #endregion

        #region RideRequest constructor
        /// <summary>
        /// constructor of RideRequest
        /// sets the title, the visibilty of the network msg and subscribes to the common receiver
        /// </summary>
        /// <param name="TripNumber"></param>
        /// <param name="mobilenumber"></param>
        public RideRequest(string TripNumber, string mobilenumber)
        {
            try
            {
                // Must run first, because SlHeader, slNetworkError and lblNetworkmsg are XAML
                // elements that exist only after InitializeComponent.
                InitializeComponent();

                drivermobilenumber = mobilenumber;
                TripNo = TripNumber;

                this.Title = "You have a new ride request";

                SlHeader.IsVisible = false;

                // Starts the banner from the shared network flag, so it is correct before any
                // receiver message arrives.
                this.slNetworkError.IsVisible = Network.Instance.IsNetworkError;
                this.lblNetworkmsg.Text = " Internet is slow or disconnected. Try connecting again ";

                // Maps receiver codes to the banner: network disabled shows the internet text,
                // network enabled hides it, and fused location disabled shows the location text.
                // Screen on and off codes leave the banner unchanged, and any other code hides it.
                MessagingCenter.Subscribe<Interfaces.ICommonReceiver, int>(this, "CommonReceiver", (s, args) =>
                {
                    if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_Network_Disabled))
                    {
                        this.slNetworkError.IsVisible = true;
                        this.lblNetworkmsg.Text = " Internet is slow or disconnected. Try connecting again ";
                    }
                    else if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_NetWork_Enabled))
                    {
                        this.slNetworkError.IsVisible = false;
                    }
                    else if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_Fused_Disabled))
                    {
                        this.slNetworkError.IsVisible = true;
                        this.lblNetworkmsg.Text = "Location Services is turned off. Please turn on";
                    }
                    else if (args != Convert.ToInt32(Constants.TypeofReceiver.Is_Screen_Enabled) && args != Convert.ToInt32(Constants.TypeofReceiver.Is_Screen_Disabled))
                    {
                        this.slNetworkError.IsVisible = false;
                    }
                });
            }
            catch (Exception ex)
            {
                // helper is only created in BindDetailsToPageOnAppearing: a new one logs.
                Task.Run(() =>
                {
                    new HttpHelper().ExceptionLogService(ex);
                });
                // A failure during construction still gives the driver the data-not-found popup
                // instead of a half-built page.
                pushResponsePopupDataNotFoundOnServerError();
            }
        }
        #endregion

        #region on Appearing
        /// <summary>
        /// This method is an async method triggering from onappearing.
        /// </summary>
        /// <returns></returns>
        protected async override void OnAppearing()
        {
            // OnAppearing is async void, so exceptions from the awaited task must be caught here;
            // they are logged on a background thread and the data-not-found popup is shown.
            try
            {
                await ExecuteTaskOnAppearing();
            }
            catch (Exception ex)
            {
                Task.Run(() =>
                {
                    HttpHelper helper = new HttpHelper();
                    helper.ExceptionLogService(ex);
                });
                pushResponsePopupDataNotFoundOnServerError();
            }
        }
        #endregion

        #region on Appearing
        /// <summary>
        /// This method is a UI Thread with bind the same details to the image and labels.
        /// </summary>
        public void BindDetailsToPageOnAppearing()
        {
            try
            {
                // A new HttpHelper is assigned on every call, and the catch handlers below log
                // through it.
                helper = new HttpHelper();
                string resp = string.Empty;
                err = GetMobileDetails.BasicValidations("RIDEREQUEST", drivermobilenumber);
                if (string.IsNullOrEmpty(err))
                {
                    // GetJsonFromService reports success as a bool and returns the body through
                    // resp; on failure resp can carry an error code, which the else branch parses.
                    if (helper.GetJsonFromService("/988-SP1/restservices/rest/GetRideDetails/" + TripNo, out resp))
                    {
                        // Waited for, so that an exception while binding reaches the catch below.
                        Device.InvokeOnMainThreadAsync(() =>
                        {
                            // Returning here leaves only the main-thread lambda; after Wait()
                            // returns, the battery check below still runs.
                            if (resp == string.Empty || resp == null)
                            {
                                PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Constants.response_data_not_found, 0, "RIDEREQUEST"), false));
                                return;
                            }

                            // A null result from parsing means the body held no usable trip, and
                            // the data-not-found popup is shown.
                            ViewData JsonObj = helper.GetTripDataFromService(resp);

                        //For No Data
                        if (JsonObj == null)
                            {
                                pushResponsePopupDataNotFoundOnServerError();
                                return;
                            }

                            RideReqObj = JsonObj;
                            RideType = RideReqObj.Summary.PickDropType;
                            totalTolls = RideReqObj.TotalTolls;

                            // A non-zero current status is passed to MovetoStatusScreen; the rest
                            // of the binding still runs afterwards.
                            int code = RideReqObj.Summary.CurrentStatus;

                            if (code != 0)
                            {
                                MovetoStatusScreen(code);
                            }

                            // With both an ETA and waypoints, BindmapETA fills the route details
                            // and AddMap adds the route map. Otherwise a plain map is built that
                            // shows only the user and the facility pin. In both cases the first
                            // child of slMapView is removed first, so the container does not keep
                            // an earlier map.
                            if (RideReqObj.Eta != null && RideReqObj.Waypoints != null)
                            {
                                this.BindmapETA(RideReqObj);

                                if (slMapView.Children.Count > 0)
                                    slMapView.Children.RemoveAt(0);

                                this.AddMap();
                            }
                            else
                            {
                                lblDistanceAndTime.Text = string.Empty;

                                if (slMapView.Children.Count > 0)
                                    slMapView.Children.RemoveAt(0);

                                // The width is 70% of the screen width, e.g. a screen 400 wide
                                // gives 280.
                                var map = new CustomMap()
                                {
                                    IsShowingUser = true,
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    HeightRequest = 330,
                                    WidthRequest = Convert.ToInt32(App.ScreenSize.Width * 0.7),
                                };

                                //Destination
                                if (RideReqObj.Associates != null && RideReqObj.Associates[0].Type.ToLower().Contains("pickup"))
                                {
                                    facilitylat = RideReqObj.Summary.DestinationLat;
                                    facilitylng = RideReqObj.Summary.DestinationLng;
                                    map.FacilityPin.Pin.Position = new Position(facilitylat, facilitylng);
                                    map.FacilityPin.Pin.Label = RideReqObj.Summary.Destination;
                                }
                                else if (RideReqObj.Associates != null && RideReqObj.Associates[0].Type.ToLower().Contains("drop"))
                                {
                                    facilitylat = RideReqObj.Summary.SourceLat;
                                    facilitylng = RideReqObj.Summary.SourceLng;
                                    map.FacilityPin.Pin.Position = new Position(facilitylat, facilitylng);
                                    map.FacilityPin.Pin.Label = RideReqObj.Summary.Source;
                                }

                                map.FacilityPin.pageName = "RIDEREQUEST";
                                slMapView.Children.Add(map);
                            }

                            SlETA.IsVisible = true;

                            StartRideTime = RideReqObj.Summary.StartTime;
                            lblendtime = RideReqObj.Summary.EndTime;
                            lblSource = RideReqObj.Summary.Source;
                            lblDestination = RideReqObj.Summary.Destination;
                            // Any type other than "drop", case-insensitively, is labelled as
                            // pick-up points here. This line reads Associates.Count without a null
                            // check.
                            pickdroppoints = (RideType.ToLower() == "drop") ? RideReqObj.Associates.Count.ToString() + " Drop point" + CommonUtility.Append_S(RideReqObj.Associates.Count) : RideReqObj.Associates.Count.ToString() + " Pick-up point" + CommonUtility.Append_S(RideReqObj.Associates.Count);
                            // The displayed start and end times come from the first associate's
                            // AssociateTime and ShiftTime.
                            DateTime keyPointTime = Convert.ToDateTime(RideReqObj.Associates[0].AssociateTime);
                            DateTime keyPointEndTime = Convert.ToDateTime(RideReqObj.Associates[0].ShiftTime);
                            RejectSLA = GetMobileDetails.ReadTempField("Reject_SLA_PickUp");

                            // For drop rides the icons swap, the end time becomes the associate
                            // time plus totalduration seconds, and the drop SLA setting replaces
                            // the pick-up one.
                            if (RideType.ToLower() != "pickup")
                            {
                                IsPickType = false;
                                SourceImg = "departingicon.png";
                                DestinationImg = "arrivalicon.png";
                                keyPointEndTime = Convert.ToDateTime(RideReqObj.Associates[0].AssociateTime);
                                keyPointEndTime = keyPointEndTime.AddSeconds(totalduration);
                                RejectSLA = GetMobileDetails.ReadTempField("Reject_SLA_Drop");
                            }
                            else
                            {
                                IsPickType = true;
                            }

                            StringBuilder builder = new StringBuilder();

                            // "hh:mm tt" gives a 12-hour time with AM or PM, e.g. 14:05 becomes
                            // "02:05 PM".
                            lblstarttime = keyPointTime.ToString("hh:mm tt");
                            lblendtime = keyPointEndTime.ToString("hh:mm tt");

                            // Formats the SLA minutes. If Constants.Integer_Value_Sixty holds 60,
                            // "45" gives "45 Mins", "120" gives "2 Hrs", and "90" takes the else
                            // path to give "1 Hrs 30 Mins " with a trailing space.
                            if (!string.IsNullOrEmpty(RejectSLA))
                            {
                                if (double.Parse(RejectSLA) < Constants.Integer_Value_Sixty)
                                {
                                    SLAtext = RejectSLA + " Mins";
                                }
                                else
                                {
                                    int hours = 0;
                                    int mints = 0;
                                    if (double.Parse(RejectSLA) % Constants.Integer_Value_Sixty == 0)
                                    {
                                        builder.Append((double.Parse(RejectSLA) / Constants.Integer_Value_Sixty).ToString() + " Hrs");
                                        SLAtext = builder.ToString();
                                    }
                                    else
                                    {
                                        // double.Parse is cast to int before dividing, so a
                                        // fractional value such as "90.5" is truncated to 90
                                        // before the hours and minutes are split.
                                        hours = (int)double.Parse(RejectSLA) / Constants.Integer_Value_Sixty;
                                        mints = (int)double.Parse(RejectSLA) % Constants.Integer_Value_Sixty;
                                        builder.Append((hours > 0 ? hours + " Hrs " : "") + (mints > 0 ? mints + " Mins " : ""));
                                        SLAtext = builder.ToString();
                                    }
                                }
                            }
                            else
                            {
                                // An empty setting is stored as "0", and SLAtext is left empty.
                                RejectSLA = "0";
                            }

                            // Example: a selected date at midnight, StartRideTime "14:30" and a
                            // current time of 13:00 give a diff of 1 hour 30 minutes.
                            DateTime DriverActualDateTime = DateTime.Now;
                            DateTime RidestartingDateTime = Convert.ToDateTime(RideSchedule.selectedDate);
                            RidestartingDateTime = RidestartingDateTime.AddHours(Convert.ToDateTime(StartRideTime).Hour);
                            RidestartingDateTime = RidestartingDateTime.AddMinutes(Convert.ToDateTime(StartRideTime).Minute);
                            diff = RidestartingDateTime - DriverActualDateTime; //time span.

                            this.slNetworkError.IsVisible = Network.Instance.IsNetworkError;
                            this.lblNetworkmsg.Text = " Internet is slow or disconnected. Try connecting again ";

                            // Set last because the plain auto-properties assigned above raise no
                            // change notification; binding after they hold their final values lets
                            // the XAML read them all.
                            this.BindingContext = this;
                        }).Wait();
                    }
                    else
                    {
                        // On failure resp is read as the error code; when it is empty, the generic
                        // server error code is shown instead.
                        ShowPopup(Convert.ToInt32(string.IsNullOrEmpty(resp) ? Constants.server_errorCode : resp));
                        return;
                    }
                }
                else if (err == Constants.No_Temp_errorCode)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Navigation.PushAsync(new HomePage(Constants.No_Temp_errorCode, null));
                    });
                }
                else
                {
                    // Any other validation code is shown with its description in an OK alert.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(err), 0, "RIDEREQUEST"), false));
                    });
                }

                // The battery check runs after the service call returns, whichever branch was
                // taken. The alert appears only below ConfigurationHelper.LowBatterySLA, and only
                // when the battery is not charging.
                int batterystatus = Convert.ToInt32(GetMobileDetails.GetBatteryStatus());

                if (batterystatus < ConfigurationHelper.LowBatterySLA && DependencyService.Get<IBattery>().Status != BatteryStatus.Charging)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {

                        DisplayAlert("Low on Battery !", string.Format("Your phone is low on battery with {0}% . kindly connect with the charger.", GetMobileDetails.GetBatteryStatus()), "Ok");

                    });
                }
            }
            catch (Exception ex)
            {
                Task.Run(() =>
                {
                    // The exception is logged on a background thread while the data-not-found
                    // popup is shown.
                    helper.ExceptionLogService(ex);
                });

                pushResponsePopupDataNotFoundOnServerError();
            }
        }
        #endregion


        #region Accept Btn CLick
        /// <summary>
        /// This methjod will execute event when trip accepted is btnding click
        /// Checks for validations and If it exception it will do some event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnAccept(object sender, System.EventArgs e)
        {
            try
            {
                // The third argument asks BasicValidations for the extra check used on accept; a
                // no-GPRS result only shows a toast, and the other codes show their description.
                err = GetMobileDetails.BasicValidations("RIDEREQUEST", drivermobilenumber, true);
                if (string.IsNullOrEmpty(err))
                {
                    // IsSubmitted allows only the first tap to show the confirmation overlay; the
                    // trip is accepted from its YES.
                    if (!IsSubmitted)
                    {
                        IsSubmitted = true;
                        // Only the accept panel is shown and the reject panel is hidden, so only
                        // the accept YES and NO buttons are active.
                        Confirmation.IsVisible = true;
                        showAcceptoverlay.IsVisible = true;
                        showrejectoverlay.IsVisible = false;
                    }
                }
                else if (err == Constants.No_GPRS_errorCode)
                {
                    DependencyServicesHelper.ShowMessage("Your Network connection failed to connect");
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(err), 0, "RIDEREQUEST"), false));
                    });
                }
            }
            catch (Exception ex)
            {
                Task.Run(() =>
                {
                    helper.ExceptionLogService(ex);
                });
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Any exception while opening the confirmation ends in a generic retry alert.
                    PopupNavigation.PushAsync(new NormalOkAlert("Some error occurred, Please try again.", false));
                });
            }
        }
        #endregion

        #region Reject Btn Click
        /// <summary>
        /// This methjod will execute event when trip Rejected is btnding click
        /// Checks for validations and If it exception it will do some event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void btnReject(object sender, System.EventArgs e)
        {
            try
            {
                // Uses the same guard as Accept; it shows the overlay and the reject panel, then
                // awaits ExecuteAsyncBind.
                if (!IsSubmitted)
                {
                    IsSubmitted = true;
                    overlay.IsVisible = true;
                    showrejectoverlay.IsVisible = true;
                    showAcceptoverlay.IsVisible = false;
                    await ExecuteAsyncBind();
                }
            }
            catch (Exception ex)
            {
                Task.Run(() =>
                {
                    helper.ExceptionLogService(ex);
                });
                // An exception while opening the reject flow is logged and ends in the
                // data-not-found popup.
                pushResponsePopupDataNotFoundOnServerError();
            }
        }
        #endregion

        #region Accept Yes Mehod Click
        /// <summary>
        /// Clicks yess button which wii execute on task method enable network if not enabled
        /// Executes a Async method by navigating the next screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void Acceptyes_Clicked(object sender, System.EventArgs e)
        {
            // NetworkStatusHelper runs first, and the stored "IsNetworkCheck" property decides
            // what happens next. When the key is missing the trip is accepted anyway; when it is
            // false nothing is submitted and IsSubmitted stays set.
            this.NetworkStatusHelper();

            if (Application.Current.Properties.ContainsKey("IsNetworkCheck"))
            {
                var mNetworkStatus = (bool)Application.Current.Properties["IsNetworkCheck"];

                if (mNetworkStatus)
                    AcceptTrip();
            }
            else
            {
                AcceptTrip();
            }
        }
        #endregion


        #region Reject Navigation
        /// <summary>
        /// Shows the accepted-trip toast and opens TripDetails with the bound ride object, the
        /// distance text and the computed start and end times.
        /// </summary>
        void MovetoNextScreen(int responseCode)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                DependencyServicesHelper.ShowMessage(string.Format("Trip No: {0} has been accepted successfully", TripNo));
                Navigation.PushAsync(new TripDetails(drivermobilenumber, RideType, lblDistanceAndTime.Text, RideReqObj, TripNo, lblstarttime, lblendtime, false));
            });
        }
        #endregion

        #region Accept No Click
        /// <summary>
        /// Confirms the accepting the trip. By clicking no button it will do the particualr event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Acceptnoclick(object sender, System.EventArgs e)
        {
            // When the shared network flag reports an error, the settings helper is called with
            // false, and a false return shows NoNetAlert.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (Network.Instance.IsNetworkError)
                {
                    bool res = DependencyServicesHelper.ChangeWifiMobileDataSettingStatuses(false);

                    if (res == false)
                        await PopupNavigation.PushAsync(new NoNetAlert(false));
                }
            });

            // Declining closes the confirmation, so Accept or Reject can be tapped again.
            if (IsSubmitted)
            {
                IsSubmitted = false;
                Confirmation.IsVisible = false;
                showAcceptoverlay.IsVisible = false;
            }
        }
        #endregion

        #region Reject No Click
        /// <summary>
        /// This methid eill execute by clicking reject no click.
        /// On click no button on this method it will do particular event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void rejectno_Clicked(object sender, System.EventArgs e)
        {
            // Resets the shared guard and hides the confirmation and the reject panel, so Accept
            // or Reject can be tapped again.
            IsSubmitted = false;
            Confirmation.IsVisible = false;
            showrejectoverlay.IsVisible = false;
        }
        #endregion

        #region Reject Yes Click
        /// <summary>
        /// This methid eill execute by clicking reject yes click.
        /// On click yes button on this method it will do particular event.
        /// on some events this will try to do connivty and shoud perform the async method trigggethrough it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void rejectyes_Clicked(object sender, System.EventArgs e)
        {
            // This runs only while a network error is flagged. The first loop polls once a second,
            // up to 16 times (i from 0 to 15), while the settings call returned true, and it stops
            // as soon as the error clears. If that call returned false, the loop exits at once.
            if (Network.Instance.IsNetworkError)
            {
                bool res = DependencyServicesHelper.ChangeWifiMobileDataSettingStatuses(false);

                int i = 0;

                while (i <= 15)
                {
                    if (res)
                    {
                        await Task.Delay(1000);
                        if (!Network.Instance.IsNetworkError)
                        {
                            res = true;
                            break;
                        }
                    }
                    else
                    {
                        res = false;
                        break;
                    }
                    i++;
                }

                // res is false only when the settings call failed, so the Wi-Fi check runs only in
                // that case. A first loop that times out leaves res true and skips it.
                if (!res)
                {
                    State state = State.Connecting;

                    int count = 0;

                    // Asks IWifiManager up to four times (count from 0 to 3), two seconds apart,
                    // and stops at the first state other than Disconnected.
                    while (count <= 3)
                    {
                        await Task.Delay(2000);

                        state = DependencyService.Get<IWifiManager>().WifiNetConnectivity();
                        if (state != State.Disconnected)
                        {
                            res = true;
                            break;
                        }
                        count++;
                    }

                }
            }

            // The panels close and the rejection is attempted whatever the connectivity checks
            // found; IsSubmitted is cleared only after the reject finishes.
            Confirmation.IsVisible = false;
            showrejectoverlay.IsVisible = false;
            await ExecuteRejectRide();
            IsSubmitted = false;
        }
        private async Task ExecuteRejectRide()
        {
            // The reject needs a location, so updates are started first. A false return skips the
            // reject and shows a GPS prompt whose OK calls SetLocationEnabled.
            bool res = DependencyServicesHelper.StartLocationUpdates(drivermobilenumber, string.Empty, false, true);

            if (res)
            {
                // The location is read once the updates had two seconds to bring a fix.
                await Task.Delay(2000);
                Android.Locations.Location currentLocation = DependencyServicesHelper.GetCurrentLocation();

                // A null location or one at exactly 0,0 counts as no fix, and the driver is asked
                // to retry.
                if (currentLocation is null || (currentLocation.Latitude == 0 && currentLocation.Longitude == 0))
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        PopupNavigation.PushAsync(new NormalOkAlert("Enabling and Reading GPS location details, Kindly try after for few seconds.", false));
                    });
                }
                else
                {
                    // The log call runs synchronously and returns a code; the UI response is
                    // posted to the main thread.
                    result = AcceptRejectRideLogService(Constants.action_Trip_Reject, ReasonId.ToString(), reason);

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // 1 pushes HomePage; 2 and 3 show the described alert titled
                        // "Re-Scheduled!" or "Cancelled"; 4, 7 and 8 show the described alert with
                        // resID set. 5 and 109 show the network toast, 0 shows the success popup,
                        // and any other code shows data-not-found.
                        if (result == 1)
                        {
                            await Navigation.PushAsync(new HomePage(Constants.No_Temp_errorCode, null));
                        }
                        else if (result == 2)
                        {
                            await PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(result, Constants.action_Trip_Reject, "RIDEREQUEST"), false)
                            {
                                Topic = "Re-Scheduled!",
                                resID = result
                            });
                        }
                        else if (result == 3)
                        {
                            await PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(result, Constants.action_Trip_Reject, "RIDEREQUEST"), false)
                            {
                                Topic = "Cancelled",
                                resID = result
                            });
                        }
                        else if (result == 4)
                        {
                            await PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(result, Constants.action_Trip_Reject, "RIDEREQUEST"), false) { resID = result });
                        }
                        else if (result == 5)
                        {
                            DependencyServicesHelper.ShowMessage("Your Network connection failed to connect");
                        }
                        else if (result == 7)
                        {
                            await PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(result, Constants.action_Trip_Reject, "RIDEREQUEST"), false) { resID = result });
                        }
                        else if (result == 8)
                        {
                            await PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(result, Constants.action_Trip_Reject, "RIDEREQUEST"), false) { resID = result });
                        }
                        else if (result == 0)
                        {
                            await PopupNavigation.PushAsync(new NormalOkAlert("Trip rejected successfully.", false)
                            {
                                OKButtonCLicked = async () =>
                                {
                                    // The success OK replaces MainPage instead of pushing a page,
                                    // so the ride request pages are no longer on the stack.
                                    App.Current.MainPage = new HomePage(Constants.No_Temp_errorCode, null);
                                    // In C# the literal 0500 is decimal, so this waits 500 ms.
                                    await Task.Delay(0500);
                                }
                            });
                        }
                        else if (result == 109)
                        {
                            DependencyServicesHelper.ShowMessage("Your Network connection failed to connect");
                        }
                        else
                        {
                            await PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Constants.response_data_not_found, Constants.action_Trip_Reject, "RIDEREQUEST"), false));
                        }
                    });
                }
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {

                    // The alert's OK handler opens the device location setting through
                    // SetLocationEnabled.
                    await PopupNavigation.PushAsync(new NormalOkAlert("Please enable the GPS Service, Kindly follow the below points", false)
                    {
                        OKButtonCLicked = () =>
                        {
                            DependencyServicesHelper.SetLocationEnabled();
                        }
                    });

                });
            }
        }
        #endregion
    }

}

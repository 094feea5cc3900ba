/*
 * Runs the reject-reason overlay, the map and the ETA text of the ride request page, and sends the
 * driver's accept or reject action to the server. Bindradio loads the reject reasons into the
 * radio group. MyRadiouGroup_CheckedChanged stores the chosen one in CheckedID, reason and
 * ReasonId, and btn_submitReason checks these before it shows the reject confirmation. AddMap
 * builds a CustomMap from RideReqObj with a facility pin and one numbered pin per ETA leg, placed
 * through BindPinToMap. BindmapETA sums the legs into labels that AcceptRejectRideLogService later
 * reads, together with the per-passenger JSON from GetAssociateETAObject. The IsSubmitted flag,
 * shared by the overlay handlers, keeps a submit from running twice.
 */
using Newtonsoft.Json;
using BribeRia.HelperClasses;
using BribeRia.Interfaces;
using BribeRia.ModelClasses;
using BribeRia.XamlFiles;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Position = Xamarin.Forms.Maps.Position;
namespace BribeRia
{
    public partial class RideRequest : ContentPage, INotifyPropertyChanged
    {
        #region "Events"
        /// <summary>
        /// Raised by NotifyPropertyChanged for bound properties of this page.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion


        #region "SubmitReason"
        /// <summary>
        /// Checks the chosen reject reason and, if it passes, swaps the reason overlay for the
        /// Confirmation view with its reject panel. Entry_Completed also calls it. The reject
        /// action itself is not posted here.
        /// </summary>
        private void btn_submitReason(object sender, EventArgs args)
        {

            Device.BeginInvokeOnMainThread(async () =>
            {
                int th = (int)Device.OnPlatform((App.ScreenSize.Height - App.AppWorkingHeight), 10 - ((App.ScreenSize.Height - App.AppWorkingHeight) / 2), (App.ScreenSize.Height - App.AppWorkingHeight) - 5);
            });
            // Only a call made while IsSubmitted is false gets past this guard. A refused reason or
            // check clears it again, so that Submit or Reject can be tapped again.
            if (!IsSubmitted)
            {
                // Set before any check, so a second tap while this call runs is ignored. On the
                // success path it stays true until btn_close or Bindradio clears it.
                IsSubmitted = true;
                // CheckedID holds the Checked state of the last radio button reported by
                // MyRadiouGroup_CheckedChanged. Bindradio resets it to false, so nothing passes
                // until the driver picks a reason.
                if (CheckedID)
                {
                    if (reason == "Others")
                    {
                        // Text that is null, empty or empty after CommonUtility.Trim_Text counts
                        // as no reason.
                        if (string.IsNullOrEmpty(txtReason.Text) || string.IsNullOrEmpty(CommonUtility.Trim_Text(txtReason.Text)))
                        {
                            IsSubmitted = false;
                            lblerror.Text = "*Please provide reason";
                            lblerror.IsVisible = true;
                            // Clears the field and focuses it so the driver can type the reason
                            // again at once.
                            txtReason.Text = string.Empty;
                            txtReason.Focus();
                            return;
                        }
                    }
                    if (reason == "Others")
                    {
                        // From here on, reason holds the typed text in place of the word Others.
                        reason = CommonUtility.Trim_Text(txtReason.Text);
                    }
                    // An empty result lets the flow continue. Any other value is an error code,
                    // either matched against constants or converted to an int to look up its
                    // message.
                    string err = GetMobileDetails.BasicValidations("RIDEREQUEST", drivermobilenumber);
                    if (string.IsNullOrEmpty(err))
                    {
                        // The reason overlay closes and the confirmation opens with the accept
                        // panel hidden and the reject panel shown.
                        overlay.IsVisible = false;
                        Confirmation.IsVisible = true;
                        showAcceptoverlay.IsVisible = false;
                        showrejectoverlay.IsVisible = true;
                    }
                    else if (err == Constants.No_GPRS_errorCode)
                    {
                        // Clears the flag so the driver can tap Submit again once the network is
                        // back.
                        IsSubmitted = false;
                        overlay.IsVisible = false;
                        DependencyServicesHelper.ShowMessage("Your Network connection failed to connect");
                    }
                    else
                    {
                        IsSubmitted = false;
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // The numeric code is turned into text by
                            // CommonUtility.GetResultdescription for the RIDEREQUEST screen.
                            Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PopupClasses.NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(err), 0, "RIDEREQUEST")));
                        });
                    }

                }
                else
                {
                    // No radio button is checked, so the flag is cleared and the error label asks
                    // for a reason.
                    IsSubmitted = false;
                    lblerror.Text = "*Please provide reason";
                    lblerror.IsVisible = true;
                }
            }
        }


        #endregion


        #region "Entry Completed"
        /// <summary>
        /// Pressing return in the reason field acts as Submit and goes through the same guards.
        /// </summary>
        private void Entry_Completed(object sender, EventArgs e)
        {
            btn_submitReason(sender, e);
        }
        #endregion
        #region "Text changed"
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {

            // Caps the typed reason at Constants.Reason_text_Max_Length. Remove keeps only the
            // first characters up to that limit. Setting Text raises this event again, but the new
            // length equals the cap, so no second cut happens.
            if (e.NewTextValue.Length > Constants.Reason_text_Max_Length)
            {
                this.txtReason.Text = this.txtReason.Text.Remove(Constants.Reason_text_Max_Length);
            }
        }
        #endregion
        #region "close"
        /// <summary>
        /// Closes the reason overlay, drops any typed text and reopens the submit gate.
        /// </summary>
        private void btn_close(object sender, EventArgs args)
        {

            IsSubmitted = false;
            overlay.IsVisible = false;
            txtReason.Text = string.Empty;
        }
        #endregion

        #region "AcceptRejectRideLogService"
        /// <summary>
        /// Posts the driver's action with location, ETA figures and reason to the TripAction
        /// service. It returns the server reply parsed as an int. Every other path returns
        /// Constants.response_error_code.
        /// </summary>
        public int AcceptRejectRideLogService(int Actionid, string reasonId, string reasonComments)
        {
            // These zeros are sent when DependencyServicesHelper.GetCurrentLocation returns null.
            double latitude = 0.0;
            double longitude = 0.0;
            double speed = 0.0;
            try
            {
                var location = DependencyServicesHelper.GetCurrentLocation();
                if (location != null)
                {
                    latitude = location.Latitude;
                    longitude = location.Longitude;
                    speed = location.Speed;
                }
                string err = GetMobileDetails.BasicValidations("RIDEREQUEST", drivermobilenumber);
                if (string.IsNullOrEmpty(err))
                {
                    string httpResponse = string.Empty;

                    // The ETA minutes and meters are parsed back from the labels that BindmapETA
                    // fills. The per-passenger figures come from GetAssociateETAObject as a JSON
                    // string. Convert.ToBoolean(0) passes false.
                    PostDetails postDetails = CommonUtility.SetActionPostObject(TripNo, Actionid, IsPickType, false, 0, 0, 0, string.Empty, string.Empty, string.Empty, string.Empty, "999999", "0", Convert.ToString(latitude), Convert.ToString(longitude), "0", Convert.ToString(speed), Convert.ToBoolean(0), reasonId, reasonComments, Convert.ToInt32(lblETA_Duration_Mins.Text), Convert.ToInt32(lblETA_Dist_Meters.Text), totalTolls, GetAssociateETAObject());
                    // The reply body is written into the field dataa through the out parameter and
                    // then parsed as an int.
                    helper.PostJsonFromService("/988-SP1/restservices/rest/TripAction", postDetails, string.Empty, out dataa);
                    return Convert.ToInt32(dataa);
                }
                else if (err == Constants.No_Temp_errorCode)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // After this redirect, the method still falls through to return the error
                        // code.
                        Navigation.PushAsync(new HomePage(err, null));
                    });
                }
                else if (err == Constants.No_GPRS_errorCode)
                {
                    DependencyServicesHelper.ShowMessage("Your Network connection failed to connect");
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PopupClasses.NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(err), 0, "RIDEREQUEST")));
                    });
                }

            }
            catch (Exception ex)
            {
                // The exception is logged on a background task, and its message is shown on the
                // main thread.
                Task.Run(() =>
                {
                    helper.ExceptionLogService(ex);
                });
                Device.BeginInvokeOnMainThread(() =>
                {
                    Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PopupClasses.NormalOkAlert(ex.Message));
                });
            }

            // Reached by every path except a successful post.
            return Constants.response_error_code;
        }
        #endregion 

        #region "BindPinToMap"
        /// <summary>
        /// Adds one numbered pin to map and records its coordinates. An sq of 99 marks the last
        /// stop in leg order. For drops it is labelled with totalpickdrop, so with 3 legs the last
        /// pin reads Drop #3. For pick-ups it is labelled 1, so pins read 3, 2, then Pick-up #1.
        /// </summary>
        public void BindPinToMap(double lt, double lg, string sa, string ea, ref CustomMap map, int sq)
        {
            try
            {
                double latitude = lt;
                double longitude = lg;
                string label = string.Empty;
                string sourceAddress = string.Empty;
                // Any RideType other than pickup, whatever its case, gets Drop labels and the end
                // address ea.
                if (RideType.ToLower() != "pickup")
                {
                    label = "Drop #" + (sq == 99 ? totalpickdrop : sq);
                    sourceAddress = ea;
                }
                else
                {
                    label = "Pick-up #" + (sq == 99 ? 1 : sq);
                    sourceAddress = sa;
                }
                var position = new Position(latitude, longitude);
                // The pin's Id is sq itself, so the last stop carries Id 99 and not its shown
                // number.
                CustomPin cp = new CustomPin
                {
                    Pin = new Pin
                    {
                        Type = PinType.Generic,
                        Position = position,
                        Label = label,
                        Address = sourceAddress
                    },
                    Id = sq,
                };

                map.CustomPins.Add(cp);

                // One Latitude and one Longitude entry is added per pin, in the same order as
                // map.CustomPins.
                Latitude.Add(position.Latitude);
                Longitude.Add(position.Longitude);

            }
            catch (Exception ex)
            {
                Task.Run(() =>
                {
                    helper.ExceptionLogService(ex);
                });
                Device.BeginInvokeOnMainThread(() =>
                {
                    Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PopupClasses.NormalOkAlert(ex.Message));
                });
            }
        }
        #endregion


        #region "BindmapETA"
        /// <summary>
        /// Sums all ETA legs into the distance and time text and into the two hidden labels that
        /// AcceptRejectRideLogService reads. totalduration and totaldistance are fields that this
        /// method adds onto and does not reset.
        /// </summary>
        public void BindmapETA(ViewData RideReqObj)
        {
            try
            {
                var SbTotalETA = new System.Text.StringBuilder();
                if (RideReqObj.Eta.Count > 0)
                {
                    foreach (ETA eta in RideReqObj.Eta)
                    {
                        // Double.Parse uses the current culture. A null or unparsable leg value
                        // throws and goes to the catch below, which leaves the labels as they
                        // were.
                        totalduration = totalduration + Double.Parse(eta.DurationValueInSeconds);
                        totaldistance = totaldistance + Double.Parse(eta.DistanceValueInMeters);
                    }
                    // A distance at or above Integer_Value_Thousand is shown as the rounded
                    // quotient with km. Below that it is shown as rounded meters.
                    if (totaldistance >= Constants.Integer_Value_Thousand)
                    {
                        SbTotalETA.Append(Math.Round(totaldistance / Constants.Integer_Value_Thousand) + " km");
                    }
                    else
                    {
                        SbTotalETA.Append(Math.Round(totaldistance) + " m");
                    }
                    // Math.Round uses banker's rounding, so 1500.5 m is stored as 1500.
                    lblETA_Dist_Meters.Text = Convert.ToString(Math.Round(totaldistance));
                    SbTotalETA.Append(" | ETA ");
                    int hrs = 0;
                    int mins = 0;
                    int s = 0;
                    // Whole minutes, as the rounded total seconds divided by Integer_Value_Sixty.
                    // This is the value later posted as the ETA.
                    lblETA_Duration_Mins.Text = Convert.ToString(Math.Round(totalduration / Constants.Integer_Value_Sixty));
                    if (totalduration >= Constants.Integer_Value_In_Seconds)
                    {
                        // The cast applies before the division, so the seconds are truncated and
                        // then divided as integers. Minutes come only from a remainder of at least
                        // Integer_Value_Sixty, and leftover seconds are dropped.
                        hrs = (int)totalduration / Constants.Integer_Value_In_Seconds;
                        s = (int)totalduration % Constants.Integer_Value_In_Seconds;
                        if (s >= Constants.Integer_Value_Sixty)
                        {
                            mins = s / Constants.Integer_Value_Sixty;
                        }
                    }
                    else
                    {
                        mins = (int)totalduration / Constants.Integer_Value_Sixty;
                    }
                    // Parts equal to zero are left out. A total under one minute leaves the text
                    // ending in " | ETA ".
                    SbTotalETA.Append((hrs > 0 ? hrs + " hour" + CommonUtility.Append_S(hrs) + " " : "") + (mins > 0 ? mins + " min" + CommonUtility.Append_S(mins) + " " : ""));
                    lblDistanceAndTime.Text = SbTotalETA.ToString();
                }
                else
                {
                    lblDistanceAndTime.Text = string.Empty;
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
                    Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PopupClasses.NormalOkAlert(ex.Message));
                });
            }
        }
        #endregion

        #region "AddMap"

        /// <summary>
        /// Builds a new CustomMap for each call and draws the route polyline from Waypoints. It
        /// sets the facility pin from Summary and adds one pin per ETA leg, then puts the map into
        /// slMapView. Any failure is logged and sends the driver back through
        /// pushResponsePopupDataNotFoundOnServerError.
        /// </summary>
        public void AddMap()
        {
            try
            {
                map = new CustomMap
                {
                    IsShowingUser = true,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 330,
                    WidthRequest = Convert.ToInt32((App.ScreenSize.Width * 0.7))
                };
                // The map is made visible only when slMapView has no child yet. OnDisappearing
                // removes the old one.
                if (slMapView.Children.Count == 0)
                {
                    map.IsVisible = true;
                }
                if (RideReqObj.Waypoints != null && RideReqObj.Waypoints.Count > 0)
                {
                    foreach (Location loc in RideReqObj.Waypoints)
                    {
                        map.RouteCoordinates.Add(new Position(loc.Lat, loc.Lng));

                    }
                }

                if (RideReqObj.Summary != null)
                {
                    // For pick-ups the facility is the trip destination, and for drops it is the
                    // source. For any other RideType the facility position is left untouched, but
                    // pageName is still set.
                    if (RideType.ToLower() == "pickup")
                    {
                        facilitylat = RideReqObj.Summary.DestinationLat;
                        facilitylng = RideReqObj.Summary.DestinationLng;
                        map.FacilityPin.Pin.Position = new Position(facilitylat, facilitylng);
                        map.FacilityPin.Pin.Label = RideReqObj.Summary.Destination;

                    }
                    else if (RideType.ToLower() == "drop")
                    {
                        facilitylat = RideReqObj.Summary.SourceLat;
                        facilitylng = RideReqObj.Summary.SourceLng;
                        map.FacilityPin.Pin.Position = new Position(facilitylat, facilitylng);
                        map.FacilityPin.Pin.Label = RideReqObj.Summary.Source;
                    }
                    map.FacilityPin.pageName = "RIDEREQUEST";
                }
                if (RideReqObj.Eta.Count > 0)
                {
                    ETA eta = RideReqObj.Eta[0];
                    int pickdrop = RideReqObj.Eta.Count;
                    int i = 1;
                    // Must be set before any BindPinToMap call, because the drop label for sq 99
                    // reads it.
                    totalpickdrop = RideReqObj.Eta.Count;

                    if (RideType.ToLower() == "pickup")
                    {
                        // Leg order runs from first to last, while associates are read from last
                        // to first. Arguments are evaluated left to right, so Associates[pickdrop
                        // - 1] uses the value from before pickdrop-- takes effect. With 3 legs,
                        // leg 1 uses Associates[2] as pin 3, leg 2 uses Associates[1] as pin 2,
                        // and leg 3 uses Associates[0] as pin 99.
                        foreach (ETA es in RideReqObj.Eta)
                        {
                            if (pickdrop == 1)
                            {
                                // The associate's Source and Destination are preferred, and the
                                // leg's own addresses fill in when they are empty. Fewer
                                // associates than legs throws out of range, which the catch
                                // handles.
                                BindPinToMap(es.StartLocation.Lat, es.StartLocation.Lng, string.IsNullOrEmpty(RideReqObj.Associates[pickdrop - 1].Source) ? es.StartAddress : RideReqObj.Associates[pickdrop - 1].Source, string.IsNullOrEmpty(RideReqObj.Associates[pickdrop - 1].Destination) ? es.EndAddress : RideReqObj.Associates[pickdrop - 1].Destination, ref map, 99);
                            }
                            else
                            {
                                BindPinToMap(es.StartLocation.Lat, es.StartLocation.Lng, string.IsNullOrEmpty(RideReqObj.Associates[pickdrop - 1].Source) ? es.StartAddress : RideReqObj.Associates[pickdrop - 1].Source, string.IsNullOrEmpty(RideReqObj.Associates[pickdrop - 1].Destination) ? es.EndAddress : RideReqObj.Associates[pickdrop - 1].Destination, ref map, pickdrop--);

                            }

                        }
                    }
                    else if (RideType.ToLower() == "drop")
                    {
                        // Drops use each leg's end location and walk the associates in the same
                        // order. i++ is evaluated after the indices, so 3 legs give pins 1, 2 and
                        // then 99 for the last.
                        foreach (ETA es in RideReqObj.Eta)
                        {
                            if (totalpickdrop != i)
                            {
                                BindPinToMap(es.EndLocation.Lat, es.EndLocation.Lng, string.IsNullOrEmpty(RideReqObj.Associates[i - 1].Source) ? es.StartAddress : RideReqObj.Associates[i - 1].Source, string.IsNullOrEmpty(RideReqObj.Associates[i - 1].Destination) ? es.EndAddress : RideReqObj.Associates[i - 1].Destination, ref map, i++);

                            }
                            else
                            {
                                BindPinToMap(es.EndLocation.Lat, es.EndLocation.Lng, string.IsNullOrEmpty(RideReqObj.Associates[i - 1].Source) ? es.StartAddress : RideReqObj.Associates[i - 1].Source, string.IsNullOrEmpty(RideReqObj.Associates[i - 1].Destination) ? es.EndAddress : RideReqObj.Associates[i - 1].Destination, ref map, 99);
                            }
                        }
                    }
                }
                // The map is added only after all pins exist, and OnDisappearing removes it as the
                // first child.
                slMapView.Children.Add(map);
            }
            catch (Exception ex)
            {
                Task.Run(() =>
                {
                    helper.ExceptionLogService(ex);
                });
                // Any failure in building the map leaves this page through the data-not-found
                // popup.
                pushResponsePopupDataNotFoundOnServerError();
            }
        }
        #endregion


        #region "Binding and Show RadioButton"
        /// <summary>
        /// Fetches the reject reasons from the MasterReasons service and opens the reason overlay
        /// with them as radio buttons. The UI work is queued on the main thread.
        /// </summary>
        private void Bindradio()
        {
            try
            {
                myList = new Dictionary<int, string>();

                CollectionDriver objreasons = new CollectionDriver();
                Collection<DriverAction> rejectReasons = new Collection<DriverAction>();
                string param = string.Empty;
                string Output = string.Empty;

                // Constants.reasons_Reject is appended as the last path segment of the request.
                param = $"/988-SP1/restservices/rest/MasterReasons/" + Constants.reasons_Reject;
                if (helper.GetJsonFromService(param, out Output))
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {

                        // Everything in this callback runs later on the main thread, outside the
                        // surrounding try block.
                        if (Output != null)
                        {
                            objreasons = helper.GetDriverActionsFromService(Output);
                            rejectReasons = objreasons.RideRejectReasons;
                            foreach (DriverAction driverAction in rejectReasons)
                            {
                                // Keyed by ActionId converted to an int. A repeated ActionId makes
                                // Dictionary.Add throw.
                                MyList.Add(Convert.ToInt32(driverAction.ActionId), driverAction.RejectReason);
                            }
                            // The pairs give each button its reason's ActionId.
                            MyRadiouGroup.ItemsSource = MyList;
                            // The group starts with no selection and CheckedID false, so Submit
                            // shows the error until a reason is picked.
                            MyRadiouGroup.SelectedIndex = -1;
                            CheckedID = false;
                            overlay.IsVisible = true;
                            txtReason.IsVisible = false;
                            index.IsVisible = false;
                            lblerror.Text = string.Empty;
                            overlay.BackgroundColor = new Color(0, 0, 0, 0.4);
                            // The reasons are up: Submit may now run once.
                            IsSubmitted = false;
                            // Removing first and then adding means repeated Bindradio calls leave
                            // exactly one handler attached. Removing a handler that is not
                            // attached does nothing.
                            MyRadiouGroup.CheckedChanged -= MyRadiouGroup_CheckedChanged;
                            MyRadiouGroup.CheckedChanged += MyRadiouGroup_CheckedChanged;
                        }
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsSubmitted = false;
                        overlay.IsVisible = false;
                        // On failure Output may carry an error code. An empty Output falls back to
                        // Constants.server_errorCode before the message lookup.
                        Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PopupClasses.NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(string.IsNullOrEmpty(Output) ? Constants.server_errorCode : Output), 0, "RIDEREQUEST")));
                    });
                }
            }
            catch (Exception ex)
            {
                Task.Run(() =>
                {
                    helper.ExceptionLogService(ex);
                });
                pushResponsePopupDataNotFoundOnServerError();
            }
        }

        #endregion

        #region "ShowPopup"
        /// <summary>
        /// A session-expired code replaces the whole app with a fresh MasterDriver. Any other code
        /// shows its message and, when redirect is set, leaves this page.
        /// </summary>
        void ShowPopup(int responseCode, bool redirect = false)
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (responseCode == Constants.response_session_expired_code)
                    {
                        App.Current.MainPage = new MasterDriver(Constants.server_sessionExpiredCode, true);
                    }
                    else
                    {
                        Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PopupClasses.NormalOkAlert(CommonUtility.GetResultdescription(responseCode, 0, "RIDEREQUEST")));
                        if (redirect)
                        {
                            // The popup is pushed without waiting for it, and navigation goes on
                            // at once. With an empty stack, MainPage is replaced for this driver.
                            if (Navigation.NavigationStack.Count > 0)
                            {
                                Navigation.PopToRootAsync();
                            }
                            else
                            {
                                App.Current.MainPage = new MasterDriver(drivermobilenumber);
                            }

                        }

                    }
                });
            }
            catch (Exception ex)
            {
                Task.Run(() =>
                {
                    helper.ExceptionLogService(ex);
                });
            }

        }
        #endregion

        #region "MyRadiouGroup_CheckedChanged"
        /// <summary>
        /// Ignores senders that are not a CustomRadioButton or that carry Id -1. For any other
        /// sender it records the button's Checked state, text and Id as the current reason.
        /// </summary>
        private void MyRadiouGroup_CheckedChanged(object sender, int e)
        {
            var rb = sender as CustomRadioButton;
            if (rb == null)
                return;

            else if (rb.Id == -1)
            {
                return;
            }
            else
            {
                CheckedID = rb.Checked;
                reason = rb.Text;
                ReasonId = rb.Id;
                // Only the Others choice shows the free-text field. Picking anything else hides it
                // and clears what was typed, so that stale text can't be sent.
                if (rb.Text == "Others")
                {
                    txtReason.IsVisible = true;
                }
                else
                {
                    txtReason.IsVisible = false;
                    txtReason.Text = string.Empty;
                }
                lblerror.IsVisible = false;
            }

        }
        #endregion

        #region "NotifyPropertyChanged"
        /// <summary>
        /// CallerMemberName fills in the calling property's name when none is given.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is copied to a local first, so a subscriber that leaves between the null
            // check and the call can't cause a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region "OnLocationSourceClick"
        /// <summary>
        /// Shows the text of the tapped StackLayout's first child Label in a popup. A sender that
        /// is not a StackLayout, or one without children, throws, and the empty catch shows
        /// nothing.
        /// </summary>
        void OnLocationSourceClick(object sender, EventArgs e)
        {
            try
            {
                var sl = sender as StackLayout;
                var LabelSource = sl.Children[0] as Label;
                Navigation.PushPopupAsync(new PopupClasses.NormalOkAlert(LabelSource.Text));

            }
            catch (Exception ex)
            {

            }

        }
        #endregion

        #region "OnLocationDestinationClick"
        /// <summary>
        /// Works the same way as OnLocationSourceClick, for the destination row.
        /// </summary>
        void OnLocationDestinationClick(object sender, EventArgs e)
        {
            try
            {
                var sl = sender as StackLayout;
                var LabelSource = sl.Children[0] as Label;
                Navigation.PushPopupAsync(new PopupClasses.NormalOkAlert(LabelSource.Text));

            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        #region "OnBackButtonPressed"
        /// <summary>
        /// The first press closes the reason overlay or the confirmation, if either is open.
        /// Otherwise it runs the TRIPDETAILS checks and pops to the root page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (Confirmation.IsVisible || overlay.IsVisible)
                {
                    Confirmation.IsVisible = false;
                    overlay.IsVisible = false;
                    txtReason.Text = string.Empty;
                }
                else
                {
                    var err = GetMobileDetails.BasicValidations("TRIPDETAILS", drivermobilenumber);
                    if (string.IsNullOrEmpty(err))
                    {
                        // The base result is ignored; only the PopToRootAsync below changes the
                        // page.
                        base.OnBackButtonPressed();
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Navigation.PopToRootAsync();
                        });
                    }
                    else if (err == Constants.No_GPRS_errorCode)
                    {
                        DependencyServicesHelper.ShowMessage("Your Network connection failed to connect");
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PopupClasses.NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(err), 0, "RIDEREQUEST"), true));
                        });
                    }

                }
            }
            catch (Exception ex)
            {
                Task.Run(() =>
                {
                    helper.ExceptionLogService(ex);
                });
            }
            // Returning true tells Xamarin.Forms the press is handled, so the platform's default
            // back action never runs here.
            return true;
        }

        #endregion
        #region "OnDisappearing"
        /// <summary>
        /// Removes the map so the next AddMap starts from an empty slMapView. It also stops the
        /// CommonReceiver messages for this page and hides the activity indicator.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (slMapView.Children.Count > 0)//cleaning the map
            {
                slMapView.Children.RemoveAt(0);
            }
            MessagingCenter.Unsubscribe<ICommonReceiver, int>(this, "CommonReceiver");
            ShowActivityInd.IsVisible = false;
        }
        #endregion

        #region "pushResponsePopupDataNotFoundOnServerError"
        /// <summary>
        /// Shows the data-not-found message and leaves this page: it pops to the root if the stack
        /// has pages, otherwise it makes a new NavigationPage around MasterDriver the main page.
        /// </summary>
        protected void pushResponsePopupDataNotFoundOnServerError()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (Navigation.NavigationStack.Count > 0)
                {
                    Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PopupClasses.NormalOkAlert(CommonUtility.GetResultdescription(Constants.response_data_not_found, 0, "RIDEREQUEST")));
                    Navigation.PopToRootAsync();
                }
                else
                {
                    Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PopupClasses.NormalOkAlert(CommonUtility.GetResultdescription(Constants.response_data_not_found, 0, "RIDEREQUEST")));
                    App.Current.MainPage = new NavigationPage(new MasterDriver(drivermobilenumber));
                }
            });
        }
        #endregion
        /// <summary>
        /// Builds, for each associate, a distance in meters and a duration in minutes from the ETA
        /// legs, and returns them as a JSON array. If an exception is caught, the entries built
        /// before it are returned.
        /// </summary>
        private string GetAssociateETAObject()
        {
            var AssociateETACollection = new Collection<AssociateETAObject>();
            double Perc_Distance = 0;
            double Perc_Time = 0;
            double Total_distance = 0;
            double total_duration = 0;
            double distance = 0;
            double duration = 0;
            double CalcDisTemp = 0;
            double CalcTimeTemp = 0;
            double PrevDistance = 0;
            double PrevDuration = 0;
            // Type 2 gives total seconds and type 1 total meters. Both are 0 if any leg fails to
            // parse.
            total_duration = CalculateTotalETA(2);
            Total_distance = CalculateTotalETA(1);
            int Count = RideReqObj.Associates.Count;
            int pickdrop = 0;
            try
            {
                foreach (Associate ass in RideReqObj.Associates)
                {
                    AssociateETAObject assETA = new AssociateETAObject();
                    if (IsPickType)
                    {
                        if (RideReqObj.Associates.IndexOf(ass) == 0)
                        {
                            Perc_Distance = 0;
                            Perc_Time = 0;
                        }
                        else
                        {
                            // For the associate at index k, Count equals Associates.Count minus k,
                            // so legs are read back from the end. With 3 associates, index 1 reads
                            // Eta[2] and index 2 reads Eta[1].
                            Perc_Distance = Count < RideReqObj.Eta.Count ? (!string.IsNullOrEmpty(RideReqObj.Eta[Count].DistanceValueInMeters) ? Double.Parse(RideReqObj.Eta[Count].DistanceValueInMeters) : 0) : 0;
                            Perc_Time = Count < RideReqObj.Eta.Count ? (!string.IsNullOrEmpty(RideReqObj.Eta[Count].DurationValueInSeconds) ? Double.Parse(RideReqObj.Eta[Count].DurationValueInSeconds) : 0) : 0;
                        }
                    }
                    else
                    {
                        // Drops read the leg with the same index as the associate. An index past
                        // the last leg gives 0.
                        Perc_Distance = RideReqObj.Associates.IndexOf(ass) < RideReqObj.Eta.Count ? (!string.IsNullOrEmpty(RideReqObj.Eta[pickdrop].DistanceValueInMeters) ? Double.Parse(RideReqObj.Eta[pickdrop].DistanceValueInMeters) : 0) : 0;
                        Perc_Time = RideReqObj.Associates.IndexOf(ass) < RideReqObj.Eta.Count ? (!string.IsNullOrEmpty(RideReqObj.Eta[pickdrop].DurationValueInSeconds) ? Double.Parse(RideReqObj.Eta[pickdrop].DurationValueInSeconds) : 0) : 0;
                    }
                    if (RideReqObj.Associates.IndexOf(ass) == 0)
                    {

                        if (IsPickType)
                        {
                            // The first pick-type associate gets the whole route total, with the
                            // running sum starting at 0. Later ones subtract legs from that total.
                            // For legs of 2000, 1500 and 500 m (4000 m in all), the distances are
                            // 4000, 3500 and 2000.
                            distance = Total_distance;
                            duration = total_duration;
                            CalcDisTemp = Perc_Distance;
                            CalcTimeTemp = Perc_Time;
                            PrevDistance = distance;
                            PrevDuration = duration;
                        }
                        else
                        {
                            // The first drop associate gets only the first leg. The running sum
                            // then grows, so legs of 2000, 1500 and 500 m give 2000, 3500 and
                            // 4000.
                            distance = Perc_Distance;
                            duration = Perc_Time;
                            CalcDisTemp = Perc_Distance;
                            CalcTimeTemp = Perc_Time;
                        }
                    }
                    else
                    {
                        if (IsPickType)
                        {
                            // A leg that rounds to 0 m means this passenger shares the previous
                            // stop, so the previous passenger's figures are repeated. A leg index
                            // at or beyond Eta.Count also gets 0 here and takes this branch.
                            if (Math.Round(Perc_Distance, 0) == 0 && RideReqObj.Associates.IndexOf(ass) != 0)
                            {
                                distance = PrevDistance;
                                duration = PrevDuration;
                            }
                            else
                            {
                                CalcDisTemp += Perc_Distance;
                                CalcTimeTemp += Perc_Time;
                                distance = Total_distance - CalcDisTemp;
                                duration = total_duration - CalcTimeTemp;
                            }
                        }
                        else
                        {
                            // A drop leg that rounds to 0 m repeats the running sum already
                            // reached.
                            if (Math.Round(Perc_Distance, 0) == 0)
                            {
                                distance = CalcDisTemp;
                                duration = CalcTimeTemp;
                            }
                            else
                            {
                                distance = CalcDisTemp + Perc_Distance;
                                duration = CalcTimeTemp + Perc_Time;
                                CalcDisTemp += Perc_Distance;
                                CalcTimeTemp += Perc_Time;
                            }

                        }
                    }
                    // Saved for the pick-type branch that repeats the previous passenger's
                    // figures.
                    PrevDistance = distance;
                    PrevDuration = duration;
                    assETA.AssociateID = ass.AssociateID;
                    assETA.CalculatedDistance = Convert.ToInt32(Math.Round(distance, 0));
                    // Meters are rounded to an int. Seconds become minutes by dividing by
                    // Integer_Value_Sixty and rounding, with midpoints going to even.
                    assETA.CalculatedDuration = Convert.ToInt32(Math.Round(duration / Constants.Integer_Value_Sixty, 0));
                    assETA.SequenceID = ass.Sequence;
                    // An ID holding the literal text null is sent as 0.
                    assETA.SourceID = ass.SourceID == "null" ? "0" : ass.SourceID;
                    assETA.DestinationID = ass.DestinationID == "null" ? "0" : ass.DestinationID;
                    AssociateETACollection.Add(assETA);
                    // Count and pickdrop advance together, so the next associate reads the proper
                    // leg in each mode.
                    Count--;
                    pickdrop++;
                }
            }
            catch (Exception ex)
            {
                Task.Run(() =>
                {
                    helper.ExceptionLogService(ex);
                });
            }
            return JsonConvert.SerializeObject(AssociateETACollection);
        }
        /// <summary>
        /// Sums all legs into local totals that hide the fields of the same names. Unlike
        /// BindmapETA it starts from zero on each call and leaves the fields alone. A type of 1
        /// returns meters and any other type returns seconds. A null leg list or a bad value
        /// returns 0.
        /// </summary>
        public double CalculateTotalETA(int type)
        {
            double totalduration = 0.0;
            double totaldistance = 0.0;
            try
            {
                if (RideReqObj.Eta.Count > 0)
                {
                    foreach (ETA eta in RideReqObj.Eta)
                    {
                        totalduration = totalduration + Double.Parse(eta.DurationValueInSeconds);
                        totaldistance = totaldistance + Double.Parse(eta.DistanceValueInMeters);

                    }
                }
            }
            catch
            {
                return 0;
            }
            return type == 1 ? totaldistance : totalduration;
        }


        /// <summary>
        /// Runs the device checks and, if they pass, opens StatusUpdatePage for this trip with the
        /// given status. The temp error code goes to HomePage, the GPS code asks the platform for
        /// the GPS state, and any other code shows its message.
        /// </summary>
        private void MovetoStatusScreen(int Status)
        {
            var err = GetMobileDetails.BasicValidations("RIDEREQUEST", drivermobilenumber);
            if (string.IsNullOrEmpty(err))
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushAsync(new StatusUpdatePage(Status, TripNo, drivermobilenumber));
                });
            }
            else if (err == Constants.No_Temp_errorCode)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PushAsync(new HomePage(err));
                });
            }
            else if (err == Constants.No_GPS_errorCode)//GPS
            {
                // The GPS code is handled by the dependency service alone, with no popup from this
                // page.
                DependencyServicesHelper.CallGetIsGPSEnabled();
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new PopupClasses.NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(err), 0, "RIDEREQUEST")));
                });
            }
        }
    }
}

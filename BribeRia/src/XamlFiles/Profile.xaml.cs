/*
 * Shows the profile records for the mobile number given to the constructor in a pull-to-refresh
 * list, and keeps a status banner in step with network and location messages. Pulling the list
 * runs ExecuteCommandTaskBindDetailsToPage on a pool thread. That method validates, calls the
 * service synchronously and queues each control change back to the main thread. Both loaders leave
 * their outcome in the shared err and response fields. Either back route replaces the
 * application's main page with a new MasterDriver. OnDisappearing drops the message subscription
 * that the constructor made.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using BribeRia.HelperClasses;
using BribeRia.Interfaces;
using BribeRia.ModelClasses;
using BribeRia.PopupClasses;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BribeRia.XamlFiles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Profile : ContentPage
    {
        /// <summary>
        /// A new HttpHelper is assigned near the start of each load. The catch blocks log through
        /// whichever instance was set last.
        /// </summary>
        HttpHelper helper;

        /// <summary>
        /// Appended to the service path for each load, and passed to MasterDriver when the page is
        /// left.
        /// </summary>
        public String DriverMobNo { set; get; }

        /// <summary>
        /// Stays null until the constructor builds the command, so RefreshCommand must not be read
        /// before then.
        /// </summary>
        private Command _PagerefreshCommand = null;
        private bool _isRefreshing;

        public Command RefreshCommand
        {
            get { return _PagerefreshCommand; }
        }

        /// <summary>
        /// Raises a property change on each set, so any binding to it updates once BindingContext
        /// is the page.
        /// </summary>
        public bool IsPageRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged("IsPageRefreshing");
            }
        }
        /// <summary>
        /// err and response are shared between the loaders and read inside callbacks queued to the main
        /// thread after the call returns.
        /// </summary>
        public string err = string.Empty, response = string.Empty;
        public Profile(string mobilenumber)
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, true);

            DriverMobNo = mobilenumber;

            //Initialize the Refresh Command
            _PagerefreshCommand = new Command(async () =>
            {
                // Both the page flag and the list's own spinner are set, and both are cleared only
                // after the load's task completes.
                IsPageRefreshing = true;
                lstProfile.IsRefreshing = true;
                // The load runs on a pool thread because GetJsonFromService returns its result
                // through an out parameter and so blocks until the call ends. Control changes
                // inside the load are queued to the main thread.
                await Task.Run(() => ExecuteCommandTaskBindDetailsToPage());
                lstProfile.IsRefreshing = false;
                IsPageRefreshing = false;
            });

            lstProfile.IsPullToRefreshEnabled = true;
            lstProfile.RefreshCommand = RefreshCommand;
            // Clearing the selection keeps no row highlighted. It raises ItemSelected again with a
            // null item, which only sets null again.
            lstProfile.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
            // Status messages arrive as integer values of Constants.TypeofReceiver and are
            // compared after converting each enum member to int. Screen on and off messages leave
            // the banner as it is; any unlisted value hides both the banner and its label, which
            // the next banner shows again.
            MessagingCenter.Subscribe<ICommonReceiver, int>(this, "CommonReceiver", (s, args) =>
            {
                if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_Network_Disabled))
                {
                    slNetworkError.IsVisible = true;
                    lblNetworkmsg.IsVisible = true;
                    lblNetworkmsg.Text = " Internet is slow or disconnected. Try connecting again ";
                }
                else if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_NetWork_Enabled))
                {
                    slNetworkError.IsVisible = false;
                }
                else if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_Fused_Disabled))
                {
                    slNetworkError.IsVisible = true;
                    lblNetworkmsg.IsVisible = true;
                    lblNetworkmsg.Text = "Location Services is turned off. Please turn on";
                }
                else if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_Screen_Enabled))
                {
                }
                else if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_Screen_Disabled))
                {
                }
                else
                {
                    slNetworkError.IsVisible = false;
                    lblNetworkmsg.IsVisible = false;
                }
            }, null);
            // The banner starts from the shared network state, and the label is given the network
            // text so that a banner visible at start has a message.
            slNetworkError.IsVisible = Network.Instance.IsNetworkError;
            lblNetworkmsg.Text = " Internet is slow or disconnected. Try connecting again ";
        }

        private async Task ExecuteCommandTaskBindDetailsToPage()
        {
            try
            {
                // response is reset so that a code from an earlier call is not read if this call fails
                // before it sets response.
                response = string.Empty;
                helper = new HttpHelper();
                // An empty result means validation passed. Any other value is a code matched
                // below.
                err = GetMobileDetails.BasicValidations("PROFILEPAGE", DriverMobNo, false);
                if (string.IsNullOrEmpty(err))
                {
                    // The mobile number is appended as is, with no separator added between it and
                    // the endpoint.
                    string urlParameters = Constants.ServiceEndPoints.GetDriverProfile + DriverMobNo;

                    // On success response holds the JSON body. On failure response holds a result code that is
                    // later compared to the login failure code or passed to Convert.ToInt32, which
                    // throws FormatException on non-numeric text; the catch block then shows that
                    // exception's message.
                    bool ret = helper.GetJsonFromService(urlParameters, out response);
                    if (ret)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (response != null)
                            {
                                // The service body is parsed only here, inside the main-thread
                                // callback, after the null check.
                                ProfileCollection objprofilelist = helper.GetProfileDetailsFromService(response);
                                Collection<ProfileDetails> objlist = new Collection<ProfileDetails>();
                                for (int i = 0; i < objprofilelist.DriverProfileDetails.Count; i++)
                                {
                                    // Any record whose IsOwner is not true is marked driver only.
                                    // For example, IsOwner true gives IsDriverOnly false.
                                    if (objprofilelist.DriverProfileDetails[i].IsOwner == true)
                                    {
                                        objprofilelist.DriverProfileDetails[i].IsDriverOnly = false;

                                    }
                                    else
                                    {
                                        objprofilelist.DriverProfileDetails[i].IsDriverOnly = true;
                                    }

                                    objlist.Add(objprofilelist.DriverProfileDetails[i]);
                                }
                                slNoDetails.IsVisible = false;
                                lstProfile.ItemsSource = objlist;
                                // With one record the separator color is left unchanged.
                                if (objprofilelist.DriverProfileDetails.Count > 1)
                                {
                                    lstProfile.SeparatorColor = Color.FromHex("#d6d6d6");
                                }
                                // The list takes 85 percent of the screen height, rounded to an
                                // integer. A height of 800 gives 680.
                                lstProfile.HeightRequest = Convert.ToInt32(App.ScreenSize.Height * 0.85);

                                MasterRelativeLayout.BackgroundColor = Color.White;
                            }
                            else
                            {
                                slNoDetails.IsVisible = true;

                            }
                            // Runs after every successful call, including a null response, so
                            // bindings such as IsPageRefreshing resolve against the page.
                            BindingContext = this;
                        });
                    }
                    else
                    {

                        // The authentication failure code sends the user to HomePage with that
                        // code instead of showing an alert.
                        if (response == Constants.LoginAuthenticationFailedCode)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Navigation.PushAsync(new HomePage(response));
                            });
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // A failed call clears the list and shows the no-details panel
                                // before the alert appears.
                                MasterRelativeLayout.BackgroundColor = Color.White;
                                lstProfile.ItemsSource = null;
                                slNoDetails.IsVisible = true;
                                PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(response), 0, "PROFILEPAGE"), false), true);
                            });
                        }
                    }
                }
                else if (err == Constants.LoginAuthenticationFailedCode)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Navigation.PushAsync(new HomePage(err));
                    });
                }
                else if (err == Constants.NetWorkErrorCode)
                {
                    // For a network error only a message is shown, and the list keeps whatever it
                    // held.
                    DependencyServicesHelper.ShowMessage("Your Network connection failed to connect");
                }
            }
            catch (Exception ex)
            {
                // Logging runs on its own task and is not awaited, so it does not delay the alert.
                // Its failures are not seen here.
                Task.Run(() =>
                {
                    helper.ExceptionLogService(ex);
                });

                Device.BeginInvokeOnMainThread(() =>
                {
                    PopupNavigation.PushAsync(new NormalOkAlert(ex.Message, false), true);
                });
            }
        }


        /// <summary>
        /// Setting MainPage replaces the whole navigation stack rather than popping this page.
        /// </summary>
        private void BackPressed(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Application.Current.MainPage = new MasterDriver(DriverMobNo, false);
            });
        }
        /// <summary>
        /// Same load as ExecuteCommandTaskBindDetailsToPage, but it uses a literal path, and it
        /// shows an alert for any other validation code.
        /// </summary>
        private void BindDetailsToPageOnAppearing()
        {
            try
            {
                ProfileCollection objprofilelist = new ProfileCollection();
                Collection<ProfileDetails> objlist = new Collection<ProfileDetails>();
                helper = new HttpHelper();
                err = GetMobileDetails.BasicValidations("PROFILEPAGE", DriverMobNo, false);
                if (string.IsNullOrEmpty(err))
                {
                    // A literal service path is used here in place of the endpoint constant.
                    string urlParameters = "/988-SP1/restservices/rest/GetDriverProfile/" + DriverMobNo;

                    bool ret = helper.GetJsonFromService(urlParameters, out response);
                    if (ret)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (response != null)
                            {
                                objprofilelist = helper.GetProfileDetailsFromService(response);
                                for (int i = 0; i < objprofilelist.DriverProfileDetails.Count; i++)
                                {
                                    if (objprofilelist.DriverProfileDetails[i].IsOwner == true)
                                    {
                                        objprofilelist.DriverProfileDetails[i].IsDriverOnly = false;

                                    }
                                    else
                                    {
                                        objprofilelist.DriverProfileDetails[i].IsDriverOnly = true;
                                    }

                                    objlist.Add(objprofilelist.DriverProfileDetails[i]);
                                }
                                slNoDetails.IsVisible = false;
                                lstProfile.ItemsSource = objlist;
                                if (objprofilelist.DriverProfileDetails.Count > 1)
                                {
                                    lstProfile.SeparatorColor = Color.FromHex("#d6d6d6");
                                }
                                lstProfile.HeightRequest = Convert.ToInt32(App.ScreenSize.Height * 0.85);

                                MasterRelativeLayout.BackgroundColor = Color.White;
                            }
                            else
                            {
                                slNoDetails.IsVisible = true;
                                
                            }
                            BindingContext = this;
                            
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            MasterRelativeLayout.BackgroundColor = Color.White;
                            slNoDetails.IsVisible = true;
                            lstProfile.ItemsSource = null;
                            // Here the authentication check runs inside the main-thread callback,
                            // after the list has already been cleared. The refresh loader leaves
                            // the page unchanged on that path.
                            if (response == Constants.LoginAuthenticationFailedCode)
                            {
                                Navigation.PushAsync(new HomePage(response));
                            }
                            else
                            {
                                // The extension from Rg.Plugins.Popup.Extensions pushes the same
                                // kind of popup that PopupNavigation.PushAsync pushes in the
                                // refresh loader.
                                Navigation.PushPopupAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(response), 0, "PROFILEPAGE"), false), true);
                            }
                        });
                    }
                }
                else if (err == Constants.No_Temp_errorCode)
                {
                    // Here the validation code that leads to HomePage is No_Temp_errorCode. The
                    // refresh loader checks LoginAuthenticationFailedCode for that instead.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Navigation.PushAsync(new HomePage(err));
                    });
                }
                else if (err == Constants.NetWorkErrorCode)
                {
                    DependencyServicesHelper.ShowMessage("Your Network connection failed to connect");
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MasterRelativeLayout.BackgroundColor = Color.White;
                        slNoDetails.IsVisible = true;
                        // The description is looked up under the TRIPDETAILS key, not PROFILEPAGE,
                        // and err must be numeric text for Convert.ToInt32.
                        Navigation.PushPopupAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(err), 0, "TRIPDETAILS"), false), true);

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
                    PopupNavigation.PushAsync(new NormalOkAlert(ex.Message, false), true);
                });
            }
        }
        /// <summary>
        /// Returning true tells Xamarin.Forms the back press is handled, so the default pop does
        /// not happen. The main page is replaced instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            Device.BeginInvokeOnMainThread(() =>
            {
                Application.Current.MainPage = new MasterDriver(DriverMobNo, false);
            });
            return true;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removes the constructor's subscription, so status messages no longer reach this
            // page's controls once it has disappeared.
            MessagingCenter.Unsubscribe<ICommonReceiver, int>(this, "CommonReceiver");
        }
    }
}

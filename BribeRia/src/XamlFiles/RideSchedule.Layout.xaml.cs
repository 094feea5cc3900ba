/*
 * Shows the scheduled trips for a picked date. GetScheduledTrips and Handle_Refreshing store the
 * date as "yyyy-MM-dd" in RideSchedule.selectedDate, then run BindDetailsToPage on a worker
 * thread. RideScheduledDelegate receives the trip list and either fills the list or shows the
 * no-rides notice. Loader and ShowActivityInd are shown and hidden together through
 * ShowActivityIndicator. UI changes made from other threads go through
 * Device.BeginInvokeOnMainThread.
 */
using Android.Content;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BribeRia.HelperClasses;
using BribeRia.Interfaces;
using BribeRia.ModelClasses;
using BribeRia.XamlFiles;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BribeRia.XamlFiles
{
	public partial class RideSchedule : ContentPage, ICommonReceiver
	{
		#region XAML ELEMENTS
		RelativeLayout MasterRelativeLayout;
		StackLayout slheader, slRides, slNoRides, slNetworkError, overlay, Loader, WelcomePopup, ShowActivityInd;
		DatePicker RideDate;
		ListView lstSheduled;
		Label lblTotalRides, slNoRidesLine1, slNoRidesLine2, lblNetworkmsg, lblLoadingText, lblWelcomeMsg, lblActivityText;
		/// <summary>
		/// Holds the last list passed to RideScheduledDelegate; it becomes null when the passed
		/// param is not such a list.
		/// </summary>
		IList<TripDetailsViewModel> scheduledTripDataObjects;
		#endregion

		public RideSchedule()
		{
			// This must come first: RideDate is created inside InitializeComponent, so it is null
			// before that call.
			InitializeComponent();

			Icon = "caricon.png";

			// Formatting to "yyyy-MM-dd" and parsing back drops the time of day, so today stays
			// selectable as the earliest date.
			RideDate.MinimumDate = Convert.ToDateTime(System.DateTime.Now.ToString("yyyy-MM-dd"));
        }

		/// <summary>
		/// Layers are added bottom to top: content, no-rides hint, network bar, overlay, Loader,
		/// WelcomePopup, then ShowActivityInd. On an 800-unit-tall page the network bar sits at y
		/// 720 with height 80, and the no-rides hint sits at y 320.
		/// </summary>
		private void InitializeComponent()
		{
			var themeBlue = Color.FromHex("#0033A0");
			var lightGrey = Color.FromHex("#E6E6E6");
			var indicatorGreen = Color.FromHex("#00B140");
			var dimBackground = Color.FromHex("#80000000");

			Icon = "caricon.png";

			MasterRelativeLayout = new RelativeLayout { BackgroundColor = Color.White };

			// Header
			var lblTitle = new Label
			{
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Start,
				Text = "Ride Schedule",
				FontSize = 20,
				TextColor = Color.FromHex("#50B3CF")
			};
			var headerGrid = new Grid { HorizontalOptions = LayoutOptions.Fill };
			headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			headerGrid.Children.Add(lblTitle, 0, 0);

			slheader = new StackLayout
			{
				BackgroundColor = themeBlue,
				Padding = new Thickness(5),
				HeightRequest = 50
			};
			slheader.Children.Add(headerGrid);

			// Trip Date and total rides
			RideDate = new DatePicker
			{
				BackgroundColor = lightGrey,
				TextColor = themeBlue
			};
			RideDate.DateSelected += TripDate_Selected;
			RideDate.Format = "ddd d, MMMM";

			lblTotalRides = new Label
			{
				Margin = new Thickness(0, 0, 5, 0),
				FontAttributes = FontAttributes.Bold,
				FontSize = 17,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				TextColor = themeBlue
			};

			var dateGrid = new Grid { HorizontalOptions = LayoutOptions.Fill };
			dateGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			dateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			dateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			dateGrid.Children.Add(RideDate, 0, 0);
			dateGrid.Children.Add(lblTotalRides, 1, 0);

			var dateBar = new StackLayout
			{
				Padding = new Thickness(5, 0, 10, 0),
				BackgroundColor = lightGrey
			};
			dateBar.Children.Add(dateGrid);

			var headerStack = new StackLayout { Spacing = 0, BackgroundColor = Color.White };
			headerStack.Children.Add(slheader);
			headerStack.Children.Add(dateBar);

			// Scheduled rides list
			lstSheduled = new ListView
			{
				SeparatorVisibility = SeparatorVisibility.None,
				VerticalOptions = LayoutOptions.FillAndExpand,
				IsPullToRefreshEnabled = true,
				HasUnevenRows = true,
				ItemTemplate = new DataTemplate(LoadScheduleItemTemplate)
			};

			var listHolder = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
			listHolder.Children.Add(lstSheduled);

			var listContainer = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.White
			};
			listContainer.Children.Add(listHolder);

			var listScroll = new ScrollView
			{
				Orientation = ScrollOrientation.Vertical,
				IsClippedToBounds = true,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Content = listContainer
			};

			slRides = new StackLayout { BackgroundColor = Color.White };
			slRides.Children.Add(listScroll);

			var mainStack = new StackLayout
			{
				VerticalOptions = LayoutOptions.Start,
				BackgroundColor = Color.White
			};
			mainStack.Children.Add(headerStack);
			mainStack.Children.Add(slRides);

			MasterRelativeLayout.Children.Add(mainStack,
				null,
				null,
				Constraint.RelativeToParent(parent => parent.Width),
				Constraint.RelativeToParent(parent => parent.Height));

			// No rides content
			var infoImage = new Image
			{
				Source = "infoicon.png",
				HeightRequest = 150,
				WidthRequest = 150,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};

			var lblPullToRefresh = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				TextColor = themeBlue,
				FontSize = 15,
				Text = "Pull to Refresh"
			};

			slNoRidesLine1 = new Label
			{
				TextColor = themeBlue,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 15,
				Text = "You don't have any active trips scheduled"
			};

			slNoRidesLine2 = new Label
			{
				TextColor = themeBlue,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 15,
				Text = "Please change the date to view the completed trips"
			};

			var noRidesGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.Fill,
				RowSpacing = 0
			};
			noRidesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			noRidesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			noRidesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			noRidesGrid.Children.Add(infoImage, 0, 0);
			noRidesGrid.Children.Add(lblPullToRefresh, 0, 0);
			noRidesGrid.Children.Add(slNoRidesLine1, 0, 1);
			noRidesGrid.Children.Add(slNoRidesLine2, 0, 2);

			slNoRides = new StackLayout { IsVisible = false };
			slNoRides.Children.Add(noRidesGrid);

			MasterRelativeLayout.Children.Add(slNoRides,
				null,
				Constraint.RelativeToParent(parent => parent.Height * 0.4),
				Constraint.RelativeToParent(parent => parent.Width),
				Constraint.RelativeToParent(parent => parent.Height * 0.1));

			// Network error content
			lblNetworkmsg = new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.White,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				BackgroundColor = themeBlue
			};

			var networkBar = new StackLayout
			{
				BackgroundColor = themeBlue,
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(10)
			};
			networkBar.Children.Add(lblNetworkmsg);

			slNetworkError = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Spacing = 0
			};
			slNetworkError.Children.Add(networkBar);

			MasterRelativeLayout.Children.Add(slNetworkError,
				null,
				Constraint.RelativeToParent(parent => parent.Height * 0.9),
				Constraint.RelativeToParent(parent => parent.Width),
				Constraint.RelativeToParent(parent => parent.Height * 0.1));

			// Overlay
			var carImage = new Image
			{
				Source = "caricon.png",
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Start,
				Aspect = Aspect.AspectFit,
				HeightRequest = 40,
				WidthRequest = 40
			};

			var overlayIndicator = new ActivityIndicator
			{
				Color = indicatorGreen,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Start,
				IsRunning = true,
				IsVisible = true,
				HeightRequest = 40,
				WidthRequest = 40
			};

			lblLoadingText = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
				TextColor = Color.Black,
				Text = "Please Wait ..."
			};

			var loadingGrid = new Grid();
			loadingGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			loadingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
			loadingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			loadingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			loadingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			loadingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			loadingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			loadingGrid.Children.Add(carImage, 1, 0);
			loadingGrid.Children.Add(overlayIndicator, 2, 0);
			Grid.SetColumnSpan(lblLoadingText, 2);
			loadingGrid.Children.Add(lblLoadingText, 3, 0);

			var loadingFrame = new Frame
			{
				IsClippedToBounds = false,
				HasShadow = false,
				CornerRadius = 10,
				HeightRequest = 50,
				BackgroundColor = Color.White,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Center,
				Content = loadingGrid
			};

			var overlayContent = new StackLayout
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(8)
			};
			overlayContent.Children.Add(loadingFrame);

			overlay = new StackLayout
			{
				IsVisible = false,
				BackgroundColor = dimBackground
			};
			overlay.Children.Add(overlayContent);

			MasterRelativeLayout.Children.Add(overlay,
				null,
				null,
				Constraint.RelativeToParent(parent => parent.Width),
				Constraint.RelativeToParent(parent => parent.Height));

			// Loader
			var loaderIndicator = new ActivityIndicator
			{
				Color = indicatorGreen,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				IsRunning = true,
				IsVisible = true
			};

			var loaderContent = new StackLayout
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(8)
			};
			loaderContent.Children.Add(loaderIndicator);

			Loader = new StackLayout
			{
				IsVisible = false,
				BackgroundColor = dimBackground
			};
			Loader.Children.Add(loaderContent);

			MasterRelativeLayout.Children.Add(Loader,
				null,
				null,
				Constraint.RelativeToParent(parent => parent.Width),
				Constraint.RelativeToParent(parent => parent.Height));

			// Welcome popup
			var cancelImage = new Image
			{
				Source = "cancel.png",
				Margin = new Thickness(10, 10, 0, 10),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Aspect = Aspect.AspectFit,
				HeightRequest = 30,
				WidthRequest = 30
			};
			var cancelTap = new TapGestureRecognizer();
			cancelTap.Tapped += OnCancelClicked;
			cancelTap.NumberOfTapsRequired = 1;
			cancelImage.GestureRecognizers.Add(cancelTap);

			var cancelBar = new StackLayout { Orientation = StackOrientation.Horizontal };
			cancelBar.Children.Add(cancelImage);

			lblWelcomeMsg = new Label
			{
				HorizontalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				TextColor = Color.Black
			};

			var welcomeScroll = new ScrollView
			{
				Orientation = ScrollOrientation.Vertical,
				IsClippedToBounds = true,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Content = lblWelcomeMsg
			};

			var welcomeMessageStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(10, 10, 10, 20)
			};
			welcomeMessageStack.Children.Add(welcomeScroll);

			var welcomeButtonStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Orientation = StackOrientation.Horizontal,
				Spacing = 20,
				Margin = new Thickness(10, 20, 10, 10)
			};

			var welcomeBody = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Orientation = StackOrientation.Vertical
			};
			welcomeBody.Children.Add(welcomeMessageStack);
			welcomeBody.Children.Add(welcomeButtonStack);

			var welcomeCard = new StackLayout
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				BackgroundColor = Color.White,
				Margin = new Thickness(20),
				Padding = new Thickness(10),
				Spacing = 20
			};
			welcomeCard.Children.Add(cancelBar);
			welcomeCard.Children.Add(welcomeBody);

			WelcomePopup = new StackLayout
			{
				IsVisible = false,
				BackgroundColor = Color.FromHex("#CC000000")
			};
			WelcomePopup.Children.Add(welcomeCard);

			MasterRelativeLayout.Children.Add(WelcomePopup,
				null,
				null,
				Constraint.RelativeToParent(parent => parent.Width),
				Constraint.RelativeToParent(parent => parent.Height));

			// Activity indicator
			var activityIndicator = new ActivityIndicator
			{
				Color = indicatorGreen,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				HeightRequest = 75,
				WidthRequest = 75,
				IsRunning = true,
				IsVisible = true
			};

			lblActivityText = new Label
			{
				TextColor = Color.White,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
			};

			var activityContent = new StackLayout
			{
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			activityContent.Children.Add(activityIndicator);
			activityContent.Children.Add(lblActivityText);

			ShowActivityInd = new StackLayout
			{
				IsVisible = false,
				BackgroundColor = dimBackground
			};
			ShowActivityInd.Children.Add(activityContent);

			MasterRelativeLayout.Children.Add(ShowActivityInd,
				null,
				null,
				Constraint.RelativeToParent(parent => parent.Width),
				Constraint.RelativeToParent(parent => parent.Height));

			Content = MasterRelativeLayout;
		}

		/// <summary>
		/// Called with true from CommonDataNotification and with false from EndRefreshList.
		/// </summary>
		private void DisplayNetworkError(bool status)
		{
			slNetworkError.IsVisible = status;
		}


		private void GetScheduledTrips()
		{
			// The date is read here, on the calling thread, before the work moves to Task.Run.
			var selectedDate = RideDate.Date;

			// Show Activity Indicator
			PopulateActivityIndicator("Loading Rides...", true);

			// The trips of the picked date are loaded off the UI thread, which then clears the
			// loader and its overlay.
			RideSchedule.selectedDate = selectedDate.ToString("yyyy-MM-dd");
			// The task is not awaited, so the date handler returns at once while the trips load in
			// the background.
			Task.Run(() =>
			{
				BindDetailsToPage();
				Device.BeginInvokeOnMainThread(() => overlay.IsVisible = false);
				// This is safe to call from the worker because ShowActivityIndicator posts its
				// change to the main thread.
				ShowActivityIndicator(false);
			});
		}

		/// <summary>
		/// Every date change reloads the trips for the new date.
		/// </summary>
		public void TripDate_Selected(object sender, DateChangedEventArgs e)
		{
			GetScheduledTrips();
		}
		///<summary>
		///Function to receive the notification count and handle UI accordingly from GetScheduledTripsFromServer delegate call 
		/// </summary>
		public void RideScheduledDelegate(string notificationType, Object param)
		{
			// Labels and list items are changed on the UI thread, since this may be called from a
			// worker thread.
			Device.BeginInvokeOnMainThread(async () =>
			{
				
				// Any param that is not an IList<TripDetailsViewModel>, including null, leads to the
				// no-trips branch.
				scheduledTripDataObjects = param as IList<TripDetailsViewModel>; 
				
				// For example, three trips set the label to "(3 TRIPS)" and bind three rows.
				if (scheduledTripDataObjects != null && scheduledTripDataObjects.Count > 0)
				{
					// Update total rides
					lblTotalRides.Text = "(" + scheduledTripDataObjects.Count.ToString() + " TRIPS)";

					// hide activity indicator
					ShowActivityIndicator(false);

					// Bind it to list view
					lstSheduled.ItemsSource = scheduledTripDataObjects.ToList();

					// set no rides available content as hidden
					slNoRides.IsVisible = false;
				}
				else
				{
					// The empty or failed result clears the list and the indicator, and shows the
					// no-rides notice.
					lblTotalRides.Text = "(0 TRIPS)";
					// Clearing ItemsSource removes rows left over from the previously picked date.
					lstSheduled.ItemsSource = null;

					// hide activity indicator
					ShowActivityIndicator(false);

					// set no rides available content as true
					slNoRides.IsVisible = true;
				}				
						

			});
		}

		#region ListView

		/// <summary>
		/// As an async void handler, its exceptions cannot reach a caller, so all failures are
		/// caught here and end with the spinner stopped.
		/// </summary>
		private async void Handle_Refreshing(object sender, System.EventArgs e)
		{
			try
			{
				//Screen Tracking for Google Analytics
				Constants._mGoogleAnalyticsHelper.ScreenTrack($"RideScheduleDatePullRefreshed - {Constants.GMTCurrentDateTime} {TimeZoneInfo.Local} ");

				var selectedDate = RideDate.Date;

				// If Network is not available show the network error message
				var networkStatus = NetworkInterface.GetIsNetworkAvailable();
				// With no network the refresh spinner is stopped and no request is sent.
				if (networkStatus == false)
				{
					NetworkFailedToRefresh();

					return;
				}

				// Get scheduled trip and refresh the list view
				RideSchedule.selectedDate = selectedDate.ToString("yyyy-MM-dd");
				// Awaiting keeps the pull spinner running until BindDetailsToPage returns.
				await Task.Run(() => BindDetailsToPage());

				// Only a network failure ends here; anything else falls through to stop the
				// spinner.
				if (Network.Instance.IsNetworkError)
				{
					NetworkFailedToRefresh();

					return;
				}

				lstSheduled.IsRefreshing = false;
			}
			catch (Exception Ex)
			{
				// Any failure is logged and then treated like a network failure, which stops the
				// spinner.
				Console.WriteLine("pull to refresh error.. " + Ex.Message);
				NetworkFailedToRefresh();
			}
		}

		void NetworkFailedToRefresh()
		{
			// IsRefreshing is set on the main thread, as this can run after an await on another
			// thread.
			Device.BeginInvokeOnMainThread(() =>
			{
				lstSheduled.IsRefreshing = false;
			});
		}

		/// <summary>
		/// Clears the loaders, hides the network bar and stops the pull spinner if it is running,
		/// all in one main-thread step.
		/// </summary>
		void EndRefreshList()
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				// Hide Loader
				ShowActivityIndicator(false);

				// Hide error content
				DisplayNetworkError(false);

				// End slide refresh
				if (lstSheduled.IsRefreshing == true)
				{
					lstSheduled.IsRefreshing = false;
				}
			});
		}
		#endregion ListView


		#region Load Indicator
		/// <summary>
		/// showFullScreen only toggles the dimmed overlay; the activity indicator is shown either
		/// way.
		/// </summary>
		private void PopulateActivityIndicator(String displayText, bool showFullScreen)
		{
			// Set Information
			lblActivityText.Text = displayText;

			// Indicate Situation
			if (showFullScreen)
			{
				// Enable - Full Screen Overlay with Block Touch
				overlay.IsVisible = true;
			}
			else
			{
				// Disable - Transperant Overlay 
				overlay.IsVisible = false;
			}

			// Show
			ShowActivityIndicator(true);
		}

		/// <summary>
		/// The change is posted to the main thread, so callers on any thread may use it, and the
		/// call returns before the visibility changes.
		/// </summary>
		private void ShowActivityIndicator(bool status)
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				// if ActivityIndicator is visible, wait for 700ms and try updating
				var taskCompletionSource = new TaskCompletionSource<bool>();
				Task task = Task.Run(async () =>
				{
					// The wait ends on the first check, because TrySetResult completes the awaited
					// task inside the loop; later calls do nothing. The loop itself keeps polling
					// every 700 ms while Loader stays visible.
					while (Loader.IsVisible)
					{
						taskCompletionSource.TrySetResult(Loader.IsVisible);
						await Task.Delay(700);
					}
					taskCompletionSource.TrySetResult(false);
				});
				await taskCompletionSource.Task;

				// Loader and ShowActivityInd are always set together, so they show and hide as
				// one.
				Loader.IsVisible = status;
				ShowActivityInd.IsVisible = status;
			});
		}
		#endregion Load Indicator

		public void CommonDataNotification(string notificationType, Object param)
		{
			// Convert.ToInt32 turns a null param into 0, and it throws on a string that is not a
			// number.
			var _notificationHandlerType = Convert.ToInt32(param);

			switch (_notificationHandlerType)
			{
				// A failed network check shows the error bar and then clears the loaders and the
				// refresh spinner.
				case (int)Constants.TypeofReceiver.Is_Network_Disabled:
					{
						DisplayNetworkError(true);

						EndRefreshList();
					}
					break;

				default:
					// Every notification type other than a failed network check is only logged.
					Constants.Print("Invalid option in CommonDataNotification in HomeRunningTrip");
					break;
			}
		}

		/// <summary>
		/// Closes the welcome card and the dim overlay together.
		/// </summary>
		private void OnCancelClicked(Object sender, EventArgs eventArgs)
		{
			WelcomePopup.IsVisible = false;
			overlay.IsVisible = false;
		}

		/// <summary>
		/// Unlike Handle_Refreshing, this path does no network check and shows the full-screen
		/// loader through GetScheduledTrips.
		/// </summary>
		private void Handle_Refreshing_1(object sender, EventArgs e)
		{
			GetScheduledTrips();
		}
	}
}

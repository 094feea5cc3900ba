/*
 * Handles events for the trip progress page. On appearing or pull-to-refresh, it runs
 * BindDetailsToPageOnAppearing on a worker thread, with a loader or refresh spinner shown until it
 * finishes. The three call buttons each look up a number by key and dial it on Android, or show an
 * alert on other platforms. Each call button has its own flag that ignores repeat taps for a short
 * while. Panic, pickup and end-ride taps are queued onto the main thread.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BribeRia.Interfaces;
using BribeRia.ModelClasses;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BribeRia.XamlFiles
{
	public partial class ProgressPage : ContentPage, INotifyPropertyChanged, ICommonReceiver
	{
		private async void Handle_Appearing(object sender, EventArgs e)
		{
				base.OnAppearing();

				#region Loader
				// The content and the end-ride control are hidden while loading, and only the
				// content is shown again afterwards.
				lblActivityText.Text = "Loading Trip...";
				ShowActivityInd.IsVisible = true;
				ParentStack.IsVisible = false;
				IsEndRide.IsVisible = false;
				await Task.Run(() => BindDetailsToPageOnAppearing());
				ParentStack.IsVisible = true;
				ShowActivityInd.IsVisible = false;
				#endregion
		}
		public async void OnRefreshRequested(object sender, EventArgs e)
		{
			// The list keeps its spinner until the reload task completes.
			lstProgress.IsRefreshing = true;
			await Task.Run(() => BindDetailsToPageOnAppearing());

			lstProgress.IsRefreshing = false;
		}
		bool IsEscortCallClicked = false;
		protected async void OnClick_EscortCall(object sender, EventArgs e)
		{
			if (!IsEscortCallClicked)
			{
				// The flag is set before the await, so a second tap during the dial is dropped; it
				// is cleared on the main thread 500 ms after the dial is queued.
				IsEscortCallClicked = true;
				string contactNumber = GetContactNumber("EscortNumber");
				// Task.Run only queues the dial back onto the main thread, so this await ends once
				// the dial is queued, not when the call or alert ends.
				await Task.Run(() => Device.BeginInvokeOnMainThread(async () =>
				{
					if (Device.RuntimePlatform == Device.Android)
						DependencyServicesHelper.DialNumber(contactNumber);
					else
						await DisplayAlert("Alert", "Calling is not supported on this device.", "Ok");
				}));

				Device.BeginInvokeOnMainThread(async () =>
				{
					await Task.Delay(500);
					IsEscortCallClicked = false;
				});
			}
		}
		bool IsOnChkInClicked = false;
		protected async void OnClickChkIn(object sender, EventArgs e)
		{
			if (!IsOnChkInClicked)
			{
				IsOnChkInClicked = true;
				// This uses the same tap guard as the escort call, keyed to the pickup number.
				string contactNumber = GetContactNumber("PickUpNumber");
				await Task.Run(() => Device.BeginInvokeOnMainThread(async () =>
				{
					if (Device.RuntimePlatform == Device.Android)
						DependencyServicesHelper.DialNumber(contactNumber);
					else
						await DisplayAlert("Alert", "Calling is not supported on this device.", "Ok");
				}));
				Device.BeginInvokeOnMainThread(async () =>
				{
					await Task.Delay(500);
					IsOnChkInClicked = false;
				});
			}
		}
		bool IsOnChkOutClicked = false;
		protected async void OnClickChkOut(object sender, EventArgs e)
		{
			if (!IsOnChkOutClicked)
			{
				IsOnChkOutClicked = true;
				// This uses the same tap guard, keyed to the drop number.
				string contactNumber = GetContactNumber("DropNumber");
				await Task.Run(() => Device.BeginInvokeOnMainThread(async () =>
				{
					if (Device.RuntimePlatform == Device.Android)
						DependencyServicesHelper.DialNumber(contactNumber);
					else
						await DisplayAlert("Alert", "Calling is not supported on this device.", "Ok");
				}));
				Device.BeginInvokeOnMainThread(async () =>
				{
					await Task.Delay(500);
					IsOnChkOutClicked = false;
				});
			}
		}

		void Panicbutton_PopupBtn_NoShow_Panic_Clicked(object sender, EventArgs e)
		{
			Device.BeginInvokeOnMainThread(() => Showpopup(1, string.Empty, string.Empty, string.Empty));
		}

		void OnClick_IamAtPickUp(object sender, EventArgs e)
		{
			Device.BeginInvokeOnMainThread(() => ExecuteIsFacilityAction(IsBacktoFacility, false, false));
		}
		void OnClick_EndRideAction(object sender, EventArgs e)
		{
			Device.BeginInvokeOnMainThread(() => ExecuteEndClick());
		}
	}
}

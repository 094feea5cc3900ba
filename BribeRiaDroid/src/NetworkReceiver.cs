/*
 * Turns each broadcast it receives into a Xamarin.Forms MessagingCenter message named
 * "CommonReceiver", carrying the int value of NoDataConnection or DataConnectionAvailable as
 * decided by GetMobileDetails.CheckDataStatus. The lazily created static Instance also captures
 * the Forms context as the activity on first use.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Widget;
using BribeRia.Droid;
using BribeRia.HelperClasses;
using BribeRia.Interfaces;
using Xamarin.Forms;

namespace BribeRia.Droid
{
	[BroadcastReceiver]
	public class NetworkReceiver : BroadcastReceiver, ICommonReceiver
	{
		public static NetworkReceiver instance = null;
		private static Android.App.Activity _activity;

		public static NetworkReceiver Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new NetworkReceiver();
					if (_activity == null)
					{
						_activity = Xamarin.Forms.Forms.Context as Android.App.Activity;
					}
				}
				return instance;
			}
		}
		public override void OnReceive(Context context, Intent intent)
		{
			if (!IsNetworkAvailable())
			{
				// Subscribers only get this if they subscribe with sender type ICommonReceiver and
				// an int argument.
				MessagingCenter.Send<ICommonReceiver, int>(this, "CommonReceiver", Convert.ToInt32(Constants.TypeofReceiver.NoDataConnection));
			}
			else
			{
				MessagingCenter.Send<ICommonReceiver, int>(this, "CommonReceiver", Convert.ToInt32(Constants.TypeofReceiver.DataConnectionAvailable));
			}
		}

		bool IsNetworkAvailable()
		{
			return GetMobileDetails.CheckDataStatus();
		}
	}
}

/*
 * Listens to GPS updates to build a running trip distance, records per-associate check-in readings
 * against it, and adds helpers for navigation, dialling, toasts and location settings.
 * InitializeLocationManager must run first: it resolves the activity, registers for updates and
 * creates the stack and dictionaries that the location and check-in members use. OnLocationChanged
 * adds the straight-line metres between successive fixes, reading and writing the total through
 * SharedMemoryStorage under "LAST_DISTANCE". Check-in stores the current total per associate, and
 * check-out subtracts that stored total from the current one.
 */
using System;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using BribeRia.HelperClasses;
using Android.Util;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Android.Content.PM;
using Android.Gms.Common.Apis;

[assembly: Xamarin.Forms.Dependency(typeof(BribeRia.Droid.OTLocationService))]

namespace BribeRia.Droid
{
	public class OTLocationService : Java.Lang.Object, ILocationListener, BribeRia.Interfaces.IOTLocationService
	{
		public static bool IsDistanceCalculationEnabled_P { get { return IsDistanceCalculationEnabled; } }
		public static double _totalDistance_P { get { return _totalDistance; } }
		public static Stack<Android.Locations.Location> LocationStack { get { return _locationStack; } }
		static Android.Locations.Location _currentLocation;
		static Activity _activity;
		static string TAG = typeof(OTLocationService).Name;
		/// <summary>
		/// Metres, since the running total is summed from Location.DistanceTo; it is mirrored to
		/// "LAST_DISTANCE" after every addition.
		/// </summary>
		static double _totalDistance = 0d;
		LocationManager _locationManager;
		string _locationProvider;
		static bool IsDistanceCalculationEnabled = false;
		/// <summary>
		/// Holds every accepted fix, newest on top; it is emptied only by
		/// StopTripDistanceCalculation.
		/// </summary>
		static Stack<Android.Locations.Location> _locationStack;

		//Saves the start location for trip
		static Dictionary<string, Android.Locations.Location> _assocstartlocmapping;

		//Saves the start ODO reading while associate check In
		static Dictionary<string, double> _assocstartodomapping;


		public void LaunchNavigation(string lat, string lng)
		{
			try
			{
				#region Using external application 
				// If Google Maps is missing or _activity is still null, the call throws and the
				// catch shows a toast instead.
				var geoUri = Android.Net.Uri.Parse("google.navigation:q=" + lat + "," + lng + "");
				var mapIntent = new Android.Content.Intent();
				mapIntent.SetAction("android.intent.action.VIEW");
				mapIntent.SetData(geoUri);
				mapIntent.SetPackage("com.google.android.apps.maps");
				_activity.StartActivity(mapIntent);
				#endregion
			}
			catch
			{
				ShowMessage("Not able to invoke Google Maps");
			}
		}

		public void InitializeLocationManager()
		{
			if (_activity == null)
			{
				_activity = Xamarin.Forms.Forms.Context as Android.App.Activity;
			}

			_locationManager = (LocationManager)_activity.GetSystemService(Android.Content.Context.LocationService);
			Android.Locations.Criteria criteriaForLocationService = new Criteria
			{
				Accuracy = Accuracy.Fine,
			};
			// The best fine-accuracy enabled provider is only logged: updates below are always
			// requested from the GPS provider.
			string bestProvider = _locationManager.GetBestProvider(criteriaForLocationService, true);
			if (bestProvider != null)
			{
				_locationProvider = bestProvider;
			}
			else
			{
				_locationProvider = string.Empty;
			}

			// Updates arrive at most once per 1000 ms and only after at least 10 m of movement.
			_locationManager.RequestLocationUpdates(LocationManager.GpsProvider, 1000, 10f, this);

			Log.Debug(TAG, "Using " + _locationProvider + ".");

			if (_locationStack == null)
			{
				_locationStack = new Stack<Android.Locations.Location>();
			}

			if (_assocstartlocmapping == null)
			{
				_assocstartlocmapping = new Dictionary<string, Android.Locations.Location>();
			}

			if (_assocstartodomapping == null)
			{
				_assocstartodomapping = new Dictionary<string, double>();
			}


		}
		/// <summary>
		/// Falls back to the newest stacked fix, and returns null before any fix has arrived.
		/// </summary>
		public Android.Locations.Location GetCurrentLocation()
		{
			if (_currentLocation == null)
			{
				if (_locationStack.Count > 0)
				{
					return _locationStack.Peek();
				}
				else
				{
					return null;
				}
			}
			else
				return _currentLocation;
		}

		/// <summary>
		/// The total is returned but not reset, so GetDistanceTraveled keeps reporting it until the
		/// next start. OnLocationChanged re-reads "IS_IN_PROGRESS" while the flag is false, so
		/// accumulation resumes if storage still reports a trip in progress.
		/// </summary>
		public double StopTripDistanceCalculation()
		{
			IsDistanceCalculationEnabled = false;
			if (_assocstartlocmapping.Count > 0)
				_assocstartlocmapping.Clear();
			if (_assocstartodomapping.Count > 0)
				_assocstartodomapping.Clear();
			if (_locationStack.Count > 0)
				_locationStack.Clear();

			return _totalDistance;
		}

		public void StartTripDistanceCalculation()
		{
			_totalDistance = 0d;
			// The stored total is the running figure (OnLocationChanged adds to it): a new trip starts it at 0.
			SharedMemoryStorage.Instance.SetFieldInMemory("LAST_DISTANCE", Convert.ToString(_totalDistance));

			IsDistanceCalculationEnabled = true;
		}

		public void LogLocationOnAssociateCheckIn(string associateId)
		{
			// Records the running total as this associate's start reading.
			Android.Locations.Location refLoc = null;
			if (_currentLocation == null)
			{
				if (_locationStack.Count > 0)
				{
					refLoc = _locationStack.Peek();
				}
			}
			else
			{
				refLoc = _currentLocation;
			}
			// Add throws if this associate is already checked in and not yet checked out; check-out
			// removes both records.
			_assocstartlocmapping.Add(associateId, refLoc);
			_assocstartodomapping.Add(associateId, _totalDistance);
		}

		/// <summary>
		/// For example, checking in at a total of 1200 m and out at 4700 m returns 3500. Without a
		/// check-in record, the whole trip total is returned.
		/// </summary>
		public double GetDistanceTravelledOnAssociateCheckOut(string associateId)
		{
			Android.Locations.Location currLoc;
			Android.Locations.Location startLoc;

			double distanceTraveled = 0;
			if (_assocstartlocmapping.ContainsKey(associateId))
			{
				startLoc = _assocstartlocmapping[associateId];
				// Null when no location has been received yet.
				currLoc = GetCurrentLocation();
				_assocstartlocmapping.Remove(associateId);
			}

			if (_assocstartodomapping.ContainsKey(associateId))
			{
				distanceTraveled = _totalDistance - _assocstartodomapping[associateId];
				_assocstartodomapping.Remove(associateId);
			}
			else
			{
				return _totalDistance;
			}
			return distanceTraveled;
		}
		public double GetDistanceTraveled()
		{
			// A zero static total, as at process start or right after a trip starts, is read back
			// from the stored "LAST_DISTANCE" string.
			if (_totalDistance == 0d)
			{
				return Convert.ToDouble(SharedMemoryStorage.Instance.GetFieldInMemory("LAST_DISTANCE"));
			}
			else
			{
				return _totalDistance;
			}
		}
		public double CalculateDistance(Android.Locations.Location p1, Android.Locations.Location p2)
		{
			return CalculateDistanceDirect(p1, p2);
		}

		public double CalculateDistanceDirect(Android.Locations.Location p1, Android.Locations.Location p2)
		{
			return p1.DistanceTo(p2);
		}
		public void OnLocationChanged(Android.Locations.Location location)
		{
			Android.Locations.Location previousLocation = _currentLocation;
			bool IsUpdateRequired = true;
			if (previousLocation != null)
			{
				// A fix at the same latitude and longitude as the previous one is dropped
				// entirely: it is neither counted nor stacked.
				if (previousLocation.Latitude == location.Latitude
				  && previousLocation.Longitude == location.Longitude)
				{
					IsUpdateRequired = false;
				}
			}
			if (IsUpdateRequired)
			{
				if (location != null)
				{
					_currentLocation = location;
					if (!IsDistanceCalculationEnabled)
					{
						IsDistanceCalculationEnabled = SharedMemoryStorage
							.Instance.IsTripInProgress("IS_IN_PROGRESS");
					}
					if (IsDistanceCalculationEnabled)
					{
						// The first fix has no predecessor, so it only sets the starting point and
						// adds no distance.
						if (previousLocation != null && _currentLocation != null)
						{
							// The total is reloaded from storage before adding, so it continues
							// from the persisted figure; for example, a stored "1500" plus a 30 m
							// step writes back "1530".
							_totalDistance = Convert.ToDouble(
								SharedMemoryStorage.Instance.GetFieldInMemory("LAST_DISTANCE"));
							_totalDistance +=
								CalculateDistance(previousLocation, _currentLocation);
							SharedMemoryStorage.Instance.SetFieldInMemory("LAST_DISTANCE",
								Convert.ToString(_totalDistance));
						}
					}
					else
					{

					}

					// Fixes are stacked even while distance calculation is off.
					_locationStack.Push(_currentLocation);
				}
			}
		}

		public void OnProviderDisabled(string provider)
		{
		}

		public void OnProviderEnabled(string provider)
		{
		}

		public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
		{
		}

		public void ShowMessage(string message)
		{
			if (_activity == null)
			{
				_activity = Xamarin.Forms.Forms.Context as Activity;
			}

			var toast = Toast.MakeText(_activity
				, message, ToastLength.Long);
			toast.View.SetBackgroundColor(Android.Graphics.Color.ParseColor("#0033a0"));
			toast.Show();
		}

		public void DialNumber(string mobnumber)
		{
			if (_activity == null)
			{
				_activity = Xamarin.Forms.Forms.Context as Activity;
			}

			var callIntent = new Android.Content.Intent();
			callIntent.SetData(Android.Net.Uri.Parse("tel:" + mobnumber));
			// ACTION_CALL places the call directly instead of opening the dialler, which requires
			// the CALL_PHONE permission.
			callIntent.SetAction("android.intent.action.CALL");
			_activity.StartActivity(callIntent);
		}

		/// <summary>
		/// An app cannot switch location on itself: this opens the device's location settings.
		/// </summary>
		public void SetLocationEnabled()
		{
			var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
			if (_activity == null)
			{
				_activity = Xamarin.Forms.Forms.Context as Activity;
			}

			_activity.StartActivity(intent);
		}
	}
}

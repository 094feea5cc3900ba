// Stand-in for Android.Locations (Mono.Android): the location providers answer requests with the
// device's fix (from the settings, moved by Phone.SetLocation), now and on every new fix.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.StandIn;

namespace Android.Locations
{
    public enum Accuracy { NoRequirement = 0, Fine = 1, Coarse = 2 }
    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        static readonly List<(string provider, ILocationListener listener)> Listeners = new List<(string, ILocationListener)>();
        internal static readonly List<Gms.Location.ILocationListener> FusedListeners = new List<Gms.Location.ILocationListener>();

        /// <summary>
        /// The provider name is ignored, so every provider follows the single location switch.
        /// </summary>
        public bool IsProviderEnabled(string provider) => Phone.Settings.Location.Enabled;

        /// <summary>
        /// Criteria are ignored, and GPS is the only provider ever named.
        /// </summary>
        public string GetBestProvider(Criteria criteria, bool enabledOnly) => !enabledOnly || Phone.Settings.Location.Enabled ? GpsProvider : null;


        /// <summary>
        /// minTime and minDistance are ignored, so updates are never throttled by time or distance.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            if (provider == null) throw new Java.Lang.IllegalArgumentException("invalid provider: null");
            lock (Listeners) Listeners.Add((provider, listener));
            Phone.Post(DeliverFix);
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (Listeners) Listeners.RemoveAll(l => l.listener == listener);
        }

        internal static Location CurrentFix(string provider)
        {
            var fix = Phone.Settings.Location;
            return new Location(provider)
            {
                Latitude = fix.Latitude, Longitude = fix.Longitude, Accuracy = fix.Accuracy, Speed = fix.Speed,
                Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            };
        }

        /// <summary>Hands the device's fix to every listener (on the main thread), while location is on.</summary>
        internal static void DeliverFix()
        {
            if (!Phone.Settings.Location.Enabled) return;
            List<(string provider, ILocationListener listener)> listeners;
            List<Gms.Location.ILocationListener> fused;
            lock (Listeners) listeners = Listeners.ToList();
            lock (FusedListeners) fused = FusedListeners.ToList();
            foreach (var l in listeners) l.listener.OnLocationChanged(CurrentFix(l.provider));
            foreach (var l in fused) l.OnLocationChanged(CurrentFix("fused"));
        }

        internal static void Reset()
        {
            lock (Listeners) Listeners.Clear();
            lock (FusedListeners) FusedListeners.Clear();
        }
    }
}

// Stand-in for Android.Locations.Location (Mono.Android): a position fix as the device reports it.
using System;

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }

        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public float Accuracy { get; set; }
        public bool HasAccuracy => Accuracy > 0;
        public float Speed { get; set; }
        public long Time { get; set; }

        /// <summary>Great-circle distance in metres (WGS84 mean radius).</summary>
        public float DistanceTo(Location dest)
        {
            // This is a haversine on a sphere, while Android measures on the WGS84 ellipsoid, so
            // distances differ slightly.
            const double R = 6371008.8;
            double la1 = Latitude * Math.PI / 180, la2 = dest.Latitude * Math.PI / 180;
            double dla = la2 - la1, dlo = (dest.Longitude - Longitude) * Math.PI / 180;
            double a = Math.Sin(dla / 2) * Math.Sin(dla / 2) + Math.Cos(la1) * Math.Cos(la2) * Math.Sin(dlo / 2) * Math.Sin(dlo / 2);
            return (float)(2 * R * Math.Asin(Math.Min(1, Math.Sqrt(a))));
        }
    }
}

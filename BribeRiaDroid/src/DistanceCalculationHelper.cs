/*
 * Computes great-circle distance with the spherical law of cosines, for one pair of MyLocation
 * points or summed along a path of consecutive points.
 */
using BribeRia.ModelClasses;
using System;

namespace BribeRia.Droid
{
    public static class DistanceCalculationHelper
    {
        private static double DegreesToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }

        public static double CalculateDistance(MyLocation location1, MyLocation location2)
        {
            // The result is this value times the fraction of a full turn, so equator points 90
            // degrees apart give 10000.
            double circumference = 40000;


            double lat1 = DegreesToRadians(location1.Latitude);
            double lon1 = DegreesToRadians(location1.Longitude);
            double lat2 = DegreesToRadians(location2.Latitude);
            double lon2 = DegreesToRadians(location2.Longitude);

            double dlon = Math.Abs(lon1 - lon2);
            // Takes the shorter longitude gap, so a 300 degree gap becomes 60.
            if (dlon > Math.PI)
            {
                dlon = 2.0 * Math.PI - dlon;
            }
            double cosAngle = Math.Sin(lat2) * Math.Sin(lat1) + Math.Cos(lat2) * Math.Cos(lat1) * Math.Cos(dlon);
            // Clamping stops rounding error from pushing the cosine past ±1, where Acos returns
            // NaN.
            double angle = Math.Acos(Math.Max(-1.0, Math.Min(1.0, cosAngle)));
            return circumference * angle / (2 * Math.PI);
        }

        public static double CalculateDistance(params MyLocation[] locations)
        {
            double distance = 0;
            // With zero or one location no leg is summed and 0 is returned.
            for (int i = 0; i < locations.Length - 1; i++)
            {
                MyLocation location1 = locations[i];
                MyLocation location2 = locations[i + 1];
                distance += CalculateDistance(location1, location2);
            }
            return distance;
        }
    }
}

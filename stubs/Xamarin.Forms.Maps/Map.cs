// Stand-in for Xamarin.Forms.Maps (not served here): the map view, its pins, positions and regions.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }

    public enum PinType { Generic, Place, SavedPin, SearchResult }

    public class Pin
    {
        public PinType Type { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }
    }

    public struct Distance
    {
        const double MetersPerKilometer = 1000;

        public Distance(double meters) { Meters = meters; }
        public double Meters { get; }
        public double Kilometers => Meters / MetersPerKilometer;

        public static Distance FromMeters(double meters) => new Distance(meters);
        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * MetersPerKilometer);
    }

    /// <summary>
    /// A rectangle of the map around its centre, in degrees.
    /// </summary>
    public sealed class MapSpan
    {
        /// <summary>Mean Earth radius in metres.</summary>
        const double EarthRadius = 6371008.8;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, 0), 90);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, 0), 180);
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        /// <summary>
        /// Half the smaller side of the span.
        /// </summary>
        public Distance Radius
        {
            get
            {
                double latMeters = LatitudeDegrees * Math.PI / 180 * EarthRadius;
                double lngMeters = LongitudeDegrees * Math.PI / 180 * EarthRadius * Math.Cos(Center.Latitude * Math.PI / 180);
                return new Distance(Math.Min(latMeters, lngMeters) / 2);
            }
        }

        /// <summary>
        /// The square span whose sides are twice the radius.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            double latDegrees = 2 * radius.Meters / EarthRadius * 180 / Math.PI;
            double cos = Math.Cos(center.Latitude * Math.PI / 180);
            double lngDegrees = cos <= 0 ? 180 : latDegrees / cos;
            return new MapSpan(center, latDegrees, lngDegrees);
        }
    }

    public class Map : View
    {
        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        MapSpan visibleRegion;

        public IList<Pin> Pins { get; } = new List<Pin>();

        public bool IsShowingUser
        {
            get { return (bool)GetValue(IsShowingUserProperty); }
            set { SetValue(IsShowingUserProperty, value); }
        }

        /// <summary>
        /// The region last asked for; the platform's map shows it and reports it back as VisibleRegion.
        /// </summary>
        public MapSpan LastMoveToRegion { get; private set; }

        /// <summary>
        /// The region the map shows, as the platform's map reports it.
        /// </summary>
        public MapSpan VisibleRegion => visibleRegion;

        public void MoveToRegion(MapSpan mapSpan)
        {
            LastMoveToRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
            OnPropertyChanged(nameof(LastMoveToRegion));
        }

        /// <summary>
        /// Called by the platform's map when the shown region changes.
        /// </summary>
        public void SetVisibleRegion(MapSpan value)
        {
            if (value == null || value == visibleRegion)
            {
                return;
            }
            OnPropertyChanging(nameof(VisibleRegion));
            visibleRegion = value;
            OnPropertyChanged(nameof(VisibleRegion));
        }
    }
}

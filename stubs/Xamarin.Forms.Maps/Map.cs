// Stand-in for Xamarin.Forms.Maps (not served here): the map view, its pins and positions.
using System.Collections.Generic;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        /// <summary>
        /// Unlike Xamarin.Forms, which clamps latitude to ±90 and longitude to ±180, this stub
        /// stores both exactly as given.
        /// </summary>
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

    public class Map : View
    {
        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        public IList<Pin> Pins { get; } = new List<Pin>();

        public bool IsShowingUser
        {
            get { return (bool)GetValue(IsShowingUserProperty); }
            set { SetValue(IsShowingUserProperty, value); }
        }
    }
}

/*
 * Map subclass that carries a route polyline, a list of custom pins, a facility pin and a centre
 * position for a platform renderer to read.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms.Maps;

namespace BribeRia.ModelClasses
{
    public class CustomMap : Map
    {
        public List<Position> RouteCoordinates { get; set; }

        public List<CustomPin> CustomPins { get; set; }

        public CustomPin FacilityPin { get; set; }

        public Position MapCentre { get; set; }

        /// <summary>
        /// Creates the lists up front so callers can add to them without null checks.
        /// </summary>
        public CustomMap()
        {
            RouteCoordinates = new List<Position>();
            CustomPins = new List<CustomPin>();
            // The facility pin gets a generic type and a label only. Its Position keeps the
            // default value until a caller sets it.
            FacilityPin = new CustomPin
            {
                Pin = new Pin
                {
                    Type = PinType.Generic,
                    Label = "Facility",
                }
            };
        }

    }

    /// <summary>
    /// Wraps a map pin with an integer ID and a page name.
    /// </summary>
    public class CustomPin
    {
        public Pin Pin { get; set; }
        public int Id { get; set; }
        public string pageName { get; set; }
    }
}

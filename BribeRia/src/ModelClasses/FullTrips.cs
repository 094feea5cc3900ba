/*
 * Bundles trip rows with DriverID, TripDate and TotalRides, a string kept apart from
 * TripCollection's count.
 */
using System;
using System.Collections.ObjectModel;

namespace BribeRia.ModelClasses
{
    public class FullTrips
    {
        public Collection <TripDetailsViewModel> TripCollection { get; set; }

        public string DriverID { get; set; }

        public string TotalRides { get; set; }

        public DateTime TripDate { get; set; }
    }
}

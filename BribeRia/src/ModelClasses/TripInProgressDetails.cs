/*
 * Describes a trip in progress with its associate list, route ends, times and escort contact; each
 * associate entry has pickup order, time, place and phone. There are no JSON attributes, so any
 * mapping uses the property names as written, including AssocaiteMobile.
 */
using System.Collections.ObjectModel;

namespace BribeRia.ModelClasses
{
    public class TripInProgressDetails
    {
        public Collection<TripAssociateDetails> TripAssociateList { get; set; }
        /// <summary>
        /// This is an int here, though other models keep TripNumber as a string.
        /// </summary>
        public int TripNumber { get; set; }
        public int TripKm { get; set; }
        public string TripTime { get; set; }
        public string StartTime { get; set; }
        public string TripSource { get; set; }
        public string EndTime { get; set; }
        public string TripDestination { get; set; }
        /* Escort */
        public string EscortID { get; set; }
        public string EscortName { get; set; }
        public string EscortMobile { get; set; }
    }

    public class TripAssociateDetails
    {
        public int PickupOrder { get; set; }
        public string AssociateID { get; set; }
        public string AssociateName { get; set; }
        public string PickupTime { get; set; }
        public string PickupPlace { get; set; }
        public string AssocaiteMobile { get; set; }
    }
}

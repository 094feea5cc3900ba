/*
 * Plain data holder for one associate on a trip. It carries the associate's position, the source
 * and destination with IDs and coordinates, and where and when check-in, check-out and no-show
 * happened. It also holds the check-in and check-out codes and the vehicle and driver details.
 * Coordinates and times are strings, so callers must parse them before doing any arithmetic.
 */
namespace BribeRia.ModelClasses
{
    public class AssociateETAObject
    {
        public string AssociateID { get; set; }
        public int SequenceID { get; set; }
        /// <summary>
        /// Distance and duration are integers, so whoever fills them rounds or truncates any
        /// fractional value first.
        /// </summary>
        public int CalculatedDistance { get; set; }
        public int CalculatedDuration { get; set; }
        public string AssociateLatitude { get; set; }
        public string AssociateLongitude { get; set; }
        public string Source { get; set; }
        public string SourceLatitude { get; set; }
        public string SourceLongitude { get; set; }
        public string Destination { get; set; }
        public string DestinationLatitude { get; set; }
        public string DestinationLongitude { get; set; }
        /// <summary>
        /// Defaults to false, so an object whose no-show state was never set reads as not
        /// no-showed.
        /// </summary>
        public bool IsNoShowed { get; set; }
        public string CheckInLat { get; set; }
        public string CheckInLong { get; set; }
        public string CheckOutLat { get; set; }
        public string CheckOutLong { get; set; }
        public string NoShowLat { get; set; }
        public string NoShowLong { get; set; }
        public string CheckInOTP { get; set; }
        public string CheckOutOTP { get; set; }
        public string VehicleNumber { get; set; }
        public string DriverName { get; set; }
        public string Gender { get; set; }
        public string SourceID { get; set; }
        public string DestinationID { get; set; }
        public string CheckInTime { get; set; }
        public string CheckOutTime { get; set; }
        public string NoShowTime { get; set; }

    }
}

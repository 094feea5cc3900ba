namespace BribeRia.EntityModel
{
    /// <summary>
    /// One geofence entry or exit during a trip, queued for the server like OverSpeedEntries.
    /// </summary>
    public class GeofenceEntries
    {
        public GeofenceEntries()
        {
        }

        [SQLite.PrimaryKeyAttribute]
        [SQLite.AutoIncrementAttribute]
        public int ID { get; set; }
        public int FacilityID { get; set; }
        public string FacilityName { get; set; }
        public string TripNumber { get; set; }
        public string MobileNumber { get; set; }
        /// <summary>
        /// Constants.Zone_Entry or Constants.Zone_Exit.
        /// </summary>
        public int GeofenceType { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Accuracy { get; set; }
        /// <summary>
        /// Metres from the zone's centre.
        /// </summary>
        public double DistanceRange { get; set; }
        public long LastupdatedTimeinUTC { get; set; }
        public int bit_IsActive { get; set; }
        public int VehicleID { get; set; }
    }
}

namespace BribeRia.EntityModel
{
    /// <summary>
    /// One GPS fix queued for the server when signals are pushed through the API.
    /// </summary>
    public class GPSEntries
    {
        public GPSEntries()
        {
        }

        [SQLite.PrimaryKeyAttribute]
        [SQLite.AutoIncrementAttribute]
        public int ID { get; set; }
        public string TripNumber { get; set; }
        public string MobileNumber { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Accuracy { get; set; }
        public double Speed { get; set; }
        public long LastupdatedTimeinUTC { get; set; }
        public int bit_IsActive { get; set; }
        public int VehicleID { get; set; }
    }
}

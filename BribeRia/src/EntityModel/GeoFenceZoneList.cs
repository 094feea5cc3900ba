namespace BribeRia.EntityModel
{
    /// <summary>
    /// One geofence zone of a facility (master list 4).
    /// </summary>
    public class GeoFenceZoneList
    {
        public GeoFenceZoneList()
        {
        }
        public string GeofenceName { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public int FacilityID { get; set; }
    }
}

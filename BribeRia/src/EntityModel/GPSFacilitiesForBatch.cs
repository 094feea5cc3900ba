namespace BribeRia.EntityModel
{
    /// <summary>
    /// A facility whose GPS signals are pushed in batches (master list 7).
    /// </summary>
    public class GPSFacilitiesForBatch
    {
        public GPSFacilitiesForBatch()
        {
        }
        public int ID { get; set; }
        public int CityID { get; set; }
        public int FacilityID { get; set; }
    }
}

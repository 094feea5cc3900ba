/*
 * Pairs a city and facility with start and end radii in metres, all as integers.
 */
namespace BribeRia.EntityModel
{
    public class StartEndRangeFacilitiesList
    {
        public StartEndRangeFacilitiesList()
        {
            
        }
        public int ID { get; set; }
        public int CityID { get; set; }
        public int FacilityID { get; set; }
        public int StartRadiusinMtrs { get; set; }
        public int EndRadiusinMtrs { get; set; }
    }
}

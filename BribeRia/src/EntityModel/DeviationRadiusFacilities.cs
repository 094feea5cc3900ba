namespace BribeRia.EntityModel
{
    /// <summary>
    /// Day and night radius band per facility and city (master list 8).
    /// </summary>
    public class DeviationRadiusFacilities
    {
        public DeviationRadiusFacilities()
        {
        }
        public int ID { get; set; }
        public int CityID { get; set; }
        public int FacilityID { get; set; }
        /// <summary>
        /// Both radii are kilometres, as distanceAround and distanceAroundNight.
        /// </summary>
        public double DayRadiusinKms { get; set; }
        public double NightRadiusinKms { get; set; }
    }
}

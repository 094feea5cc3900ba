/*
 * Shared single instance holding a trip number, a driver number and a from/to time range stored as
 * long values.
 */
namespace BribeRia.ModelClasses
{
    public class GPSDistance
    {
        private static GPSDistance instance;

        public static GPSDistance GPSInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ModelClasses.GPSDistance();
                }
                return instance;
            }
        }

        public string TripNumber { get; set; }
        public string DriverNumber { get; set; }
        /// <summary>
        /// The from and to times are long integers; this code fixes no unit or epoch.
        /// </summary>
        public long FromTime { get; set; }
        public long ToTime { get; set; }
    }
}

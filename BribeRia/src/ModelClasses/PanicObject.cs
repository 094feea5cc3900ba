/*
 * Shared single instance holding panic-alert data: position, odometer, speed, trip number, reason
 * and an integer panic type.
 */
namespace BribeRia.ModelClasses
{
    public class PanicObject
    {
        private static PanicObject instance;

        public static PanicObject PanicInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ModelClasses.PanicObject();
                }
                return instance;
            }
        }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string Odometer { get; set; }

        public string Speed { get; set; }

        public string TripNumber { get; set; }

        public string AlertReason { get; set; }

        /// <summary>
        /// An integer code whose meanings are not defined here.
        /// </summary>
        public int PanicType { get; set; }

    }
}

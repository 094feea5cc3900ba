/*
 * Simple latitude/longitude pair.
 */
namespace BribeRia.ModelClasses
{
   public class MyLocation
    {
       
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        

        /// <summary>
        /// There is no parameterless constructor, so both coordinates must be supplied when the
        /// object is created.
        /// </summary>
        public MyLocation(double lt, double lgt)
        {
            Latitude = lt;
            Longitude = lgt;
        }
    }
}

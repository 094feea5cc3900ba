/*
 * Maps JSON keys "lat", "lng" and "Speed" to double values.
 */
using Newtonsoft.Json;

namespace BribeRia.ModelClasses
{
    public class Location
    {
        [JsonProperty(PropertyName = "lat")]
        public double Lat { get; set; }

        [JsonProperty(PropertyName = "lng")]
        public double Lng { get; set; }

        [JsonProperty(PropertyName = "Speed")]
        public double Speed { get; set; }
    }
}

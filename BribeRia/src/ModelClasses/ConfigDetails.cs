using Newtonsoft.Json;
using System.Linq;

namespace BribeRia.ModelClasses
{
    /// <summary>
    /// Class used to get the configtype and config value the driverapp from webservice
    /// </summary>
    public class ConfigDetails
    {
        /// <summary>
        /// Key and Value keep their own names in JSON.
        /// </summary>
        [JsonProperty(PropertyName = "Key")]
        public string Key { get; set; }
        [JsonProperty(PropertyName = "Value")]
        public string Value { get; set; }
        /// <summary>
        /// No attribute, so it maps to a JSON field named "KeyDesc".
        /// </summary>
        public string KeyDesc { get; set; }
    }
}

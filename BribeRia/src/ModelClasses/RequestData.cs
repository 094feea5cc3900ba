/*
 * Request body whose JSON keys are all lowercase.
 */
using Newtonsoft.Json;

namespace BribeRia.ModelClasses
{
    public class RequestData
    {
        [JsonProperty(PropertyName = "tripnumber")]
        public string TripNumber { get; set; }

        [JsonProperty(PropertyName = "mobilenumber")]
        public string MobileNumber { get; set; }

        [JsonProperty(PropertyName = "vehiclenumber")]
        public string VehicleNumber { get; set; }

        /// <summary>
        /// InstanceToken is sent under "token".
        /// </summary>
        [JsonProperty(PropertyName = "token")]
        public string InstanceToken { get; set; }

    }
}

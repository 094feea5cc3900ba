/*
 * Carries an operation's Status, Description and Result from JSON. IsSuccess has no key attribute
 * and is not derived from Status.
 */
using Newtonsoft.Json;

namespace BribeRia.ModelClasses
{
    public class StatusDetails
    {
        [JsonProperty(PropertyName = "Status")]
        public string Status { get; set; }
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "Result")]
        public string Result { get; set; }

        public bool IsSuccess { get; set; }
    }
}

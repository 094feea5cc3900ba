/*
 * Maps a reject reason's JSON ActionID key onto ReasonId, next to its text.
 */
using Newtonsoft.Json;

namespace BribeRia.ModelClasses
{
    internal class RejectReasons
    {
        [JsonProperty(PropertyName = "ActionID")]
        public int ReasonId { set; get; }
        [JsonProperty(PropertyName = "RejectReason")]
        public string RejectReason { set; get; }
    }
}

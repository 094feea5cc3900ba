/*
 * JSON shapes for a driver action: its name, its ID and a reject reason.
 */
using Newtonsoft.Json;
using System;

namespace BribeRia.ModelClasses
{
    public class DriverAction
    {
        [JsonProperty(PropertyName = "Action")]
        public string Action { get; set; }
        [JsonProperty(PropertyName = "ActionId")]
        public string ActionId { get; set; }
        [JsonProperty(PropertyName = "RejectReason")]
        public string RejectReason { get; set; }
    }

    /// <summary>
    /// Same three JSON keys as DriverAction, kept as a separate type.
    /// </summary>
    public class NoShowAction
    {
        [JsonProperty(PropertyName = "Action")]
        public string Action { get; set; }
        [JsonProperty(PropertyName = "ActionId")]
        public string ActionId { get; set; }
        [JsonProperty(PropertyName = "RejectReason")]
        public string RejectReason { get; set; }
    }
}

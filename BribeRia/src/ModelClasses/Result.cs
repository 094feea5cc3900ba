/*
 * Internal JSON shapes for service responses: a result/status/description triple, exception
 * details, trip payload sections and validation sections.
 */
using Newtonsoft.Json;

namespace BribeRia.ModelClasses
{
    class Result
    {
        /// <summary>
        /// A member cannot share its enclosing class's name in C#, so the "Result" key maps to
        /// ResultValue.
        /// </summary>
        [JsonProperty(PropertyName = "Result")]
        public string ResultValue { get; set; }
        [JsonProperty(PropertyName = "Status")]
        public string Status { get; set; }
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }
    }

    /// <summary>
    /// Every exception detail, including the inner exception, is kept as a plain string.
    /// </summary>
    class ExceptionObject
    {
        [JsonProperty(PropertyName = "Source")]
        public string Source { get; set; }
        [JsonProperty(PropertyName = "Message")]
        public string Message { get; set; }
        [JsonProperty(PropertyName = "InnerException")]
        public string InnerException { get; set; }
        [JsonProperty(PropertyName = "StackTrace")]
        public string StackTrace { get; set; }
    }

    class ResultObject
    {
        /// <summary>
        /// Each section is a string. If the JSON holds a nested payload, it must arrive as a string
        /// and be deserialized separately by the caller.
        /// </summary>
        [JsonProperty(PropertyName = "associatedetails")]
        public string AssociateDetails { get; set; }
        [JsonProperty(PropertyName = "tripsummary")]
        public string TripSummary { get; set; }
        [JsonProperty(PropertyName = "DriverAction")]
        public string DriverActions { get; set; }
        [JsonProperty(PropertyName = "directioninfo")]
        public string DirectionInfo { get; set; }
    }

    class ValidationObject
    {
        /// <summary>
        /// Both sections are strings that the caller parses further.
        /// </summary>
        [JsonProperty(PropertyName = "configDetails")]
        public string ConfigDetails { get; set; }
        [JsonProperty(PropertyName = "validateDetails")]
        public string ValidateDetails { get; set; }
    }
}

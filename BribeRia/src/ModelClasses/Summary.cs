/*
 * Holds one trip's summary: endpoints, times, escort, counts, status flags, duration and distance.
 * Json.NET fills each property from the key in its attribute, and every key matches its property
 * name. Some types differ from Associate's for the same keys: source and destination coordinates
 * are doubles here, not strings, and IsNoShow and IsIVR are strings, not bools. Values can't be
 * copied between the two models without conversion.
 */
using Newtonsoft.Json;

namespace BribeRia.ModelClasses
{
    public class Summary
    {
        [JsonProperty(PropertyName = "Source")]
        public string Source { set; get; }
        [JsonProperty(PropertyName = "Destination")]
        public string Destination { set; get; }
        [JsonProperty(PropertyName = "StartTime")]
        public string StartTime { set; get; }
        [JsonProperty(PropertyName = "EndTime")]
        public string EndTime { set; get; }
        /// <summary>
        /// SealType and CurrentStatus are ints whose codes are not spelled out here. A missing key
        /// leaves 0, which can't be told apart from a 0 that was sent.
        /// </summary>
        [JsonProperty(PropertyName = "SealType")]
        public int SealType { set; get; }
        [JsonProperty(PropertyName = "IsFacilityStart")]
        public bool IsFacilityStart { set; get; }
        [JsonProperty(PropertyName = "StartLat")]
        public string StartLat { set; get; }
        [JsonProperty(PropertyName = "StartLong")]
        public string StartLong { set; get; }
        [JsonProperty(PropertyName = "DeviationLat")]
        public string DeviationLat { set; get; }
        [JsonProperty(PropertyName = "DeviationLong")]
        public string DeviationLong { set; get; }
        /// <summary>
        /// Source and destination coordinates are doubles that default to 0, while StartLat,
        /// StartLong and the deviation pair above stay strings.
        /// </summary>
        [JsonProperty(PropertyName = "SourceLat")]
        public double SourceLat { set; get; }
        [JsonProperty(PropertyName = "SourceLng")]
        public double SourceLng { set; get; }
        [JsonProperty(PropertyName = "DestinationLat")]
        public double DestinationLat { set; get; }
        [JsonProperty(PropertyName = "DestinationLng")]
        public double DestinationLng { set; get; }
        /// <summary>
        /// AssociatesCount is text here, though TripDetailsViewModel types the same key as int.
        /// </summary>
        [JsonProperty(PropertyName = "AssociatesCount")]
        public string AssociatesCount { set; get; }
        [JsonProperty(PropertyName = "PickDropType")]
        public string PickDropType { set; get; }
        [JsonProperty(PropertyName = "Status")]
        public string Status { set; get; }
        [JsonProperty(PropertyName = "Escort")]
        public string Escort { set; get; }
        [JsonProperty(PropertyName = "EscortName")]
        public string EscortName { set; get; }
        [JsonProperty(PropertyName = "EscortMobileNo")]
        public string EscortMobileNo { set; get; }
        [JsonProperty(PropertyName = "TripNumber")]
        public string TripNumber { set; get; }
        [JsonProperty(PropertyName = "Gender")]
        public string Gender { set; get; }
        /// <summary>
        /// A JSON null for these bool keys makes Json.NET throw; a missing key leaves false.
        /// </summary>
        [JsonProperty(PropertyName = "IsEligibleForTripEnd")]
        public bool IsEligibleForTripEnd { set; get; }
        [JsonProperty(PropertyName = "IsEligibleForCancel")]
        public bool IsEligibleForCancel { set; get; }
        [JsonProperty(PropertyName = "CurrentStatus")]
        public int CurrentStatus { set; get; }
        [JsonProperty(PropertyName = "IsNoShow")]
        public string IsNoShow { set; get; }
        [JsonProperty(PropertyName = "IsIVR")]
        public string IsIVR { set; get; }
        [JsonProperty(PropertyName = "RideStartTime")]
        public string RideStartTime { set; get; }
        [JsonProperty(PropertyName = "RideEndTime")]
        public string RideEndTime { set; get; }
        [JsonProperty(PropertyName = "TripDuration")]
        public string TripDuration { set; get; }
        [JsonProperty(PropertyName = "TripDistance")]
        public string TripDistance { set; get; }
        [JsonProperty(PropertyName = "IsGPSBasedCalculationDone")]
        public bool IsGPSBasedCalculationDone { set; get; }
    }
}

/*
 * Holds one row of a trip list, read from JSON through Json.NET attributes. Several attributes
 * rename the key: StartTime fills AssociateTime, EndTime fills ShiftTime, TripDistance fills
 * TripDist, Source and Destination fill TripSource and TripDestination, Escort fills IsEscort, and
 * Eta and EtaTime fill ETA and ETA_Time. Members without an attribute get no value in this class
 * and stay null or false until set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BribeRia.ModelClasses
{
    public class TripDetailsViewModel
    {
        [JsonProperty(PropertyName = "TripNumber")]
        public string TripNumber { get; set; }

        [JsonProperty(PropertyName = "StartTime")]
        public string AssociateTime { get; set; }

        [JsonProperty(PropertyName = "EndTime")]
        public string ShiftTime { get; set; }

        /// <summary>
        /// TripStartTime and TripEndTime have no attribute, so they are separate from the StartTime
        /// and EndTime keys, which land in AssociateTime and ShiftTime.
        /// </summary>
        public string TripStartTime { get; set; }

        public string TripEndTime { get; set; }
        [JsonProperty(PropertyName = "RideStartTime")]
        public string RideStartTime { get; set; }
        [JsonProperty(PropertyName = "RideEndTime")]
        public string RideEndTime { get; set; }

        [JsonProperty(PropertyName = "TripDistance")]
        public string TripDist { get; set; }

        [JsonProperty(PropertyName = "TripDuration")]
        public string TripDuration { get; set; }

        [JsonProperty(PropertyName = "Source")]
        public string TripSource { get; set; }

        [JsonProperty(PropertyName = "Destination")]
        public string TripDestination { get; set; }

        /// <summary>
        /// AssociatesCount is an int, unlike the string for the same key in Summary, so a
        /// non-numeric JSON value fails deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "AssociatesCount")]
        public int AssociatesCount { get; set; }

        [JsonProperty(PropertyName = "PickDropType")]
        public string PickDropType { get; set; }

        public string PickDropDesc { set; get; }

        [JsonProperty(PropertyName = "Escort")]
        public string IsEscort { get; set; }

        [JsonProperty(PropertyName = "CurrentStatus")]
        public int CurrentStatus { get; set; }

        [JsonProperty(PropertyName = "Eta")]
        public string ETA { get; set; }

        [JsonProperty(PropertyName = "EtaTime")]
        public string ETA_Time { get; set; }
        [JsonProperty(PropertyName = "EtaDurationInMinutes")]
        public string EtaDurationInMinutes { get; set; }

        [JsonProperty(PropertyName = "Status")]
        public string Status { set; get; }

        public string ScheduleType { set; get; }

        public string ScheduleTypeColor { set; get; }

        public bool IsInfoRequired { set; get; }

        [JsonProperty(PropertyName = "IsGPSBasedCalculationDone")]
        public bool IsGPSBasedCalculationDone { get; set; }

        /// <summary>
        /// Set by the app when the trip is opened; the server does not send it.
        /// </summary>
        [JsonIgnore]
        public string SessionID { get; set; }

        /// <summary>
        /// The row's fields as label and value, for finding a tapped row by its trip number.
        /// </summary>
        [JsonIgnore]
        public List<FieldClass> Lstfieldclass
        {
            // A new one-item list holding TripNumber is built on each read, so changes to the
            // returned list are not kept.
            get { return new List<FieldClass> { new FieldClass { Label = "Trip Number", Field = TripNumber } }; }
        }




    }
}

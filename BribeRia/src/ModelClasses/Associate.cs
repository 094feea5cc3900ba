/*
 * Holds one associate's place in a trip: identity, route ends and coordinates, check-in, check-out
 * and no-show state, and display fields for colors, images, texts and enabled flags. Json.NET
 * fills each attributed property from the key named in its attribute. The rest have no attribute,
 * so by default they map to keys equal to their own names. Coordinates and times are all strings,
 * so any arithmetic on them needs parsing first. AssociateDetails is the only computed member; the
 * others are plain get/set with no checks.
 */
using Newtonsoft.Json;

namespace BribeRia.ModelClasses
{
    /// <summary>
    /// There is no constructor, so strings start null, bools false and Sequence 0, and a JSON
    /// object missing a key leaves that default in place.
    /// </summary>
    public class Associate
    {
        [JsonProperty(PropertyName = "AssociateID")]
        public string AssociateID { set; get; }
        [JsonProperty(PropertyName = "AssociateName")]
        public string AssociateName { set; get; }
        [JsonProperty(PropertyName = "AssociateAddress")]
        public string AssociateAddress { set; get; }
        [JsonProperty(PropertyName = "Gender")]
        public string Gender { set; get; }
        [JsonProperty(PropertyName = "VehicleNumber")]
        public string VehicleNumber { set; get; }
        [JsonProperty(PropertyName = "DriverName")]
        public string DriverName { set; get; }

        [JsonProperty(PropertyName = "AssociateTime")]
        public string AssociateTime { set; get; }
        [JsonProperty(PropertyName = "ShiftTime")]
        public string ShiftTime { set; get; }
        /// <summary>
        /// A non-numeric JSON value for this key makes Json.NET deserialization fail instead of
        /// storing text.
        /// </summary>
        [JsonProperty(PropertyName = "Sequence")]
        public int Sequence { set; get; }
        [JsonProperty(PropertyName = "Source")]
        public string Source { set; get; }
        [JsonProperty(PropertyName = "Destination")]
        public string Destination { set; get; }
        [JsonProperty(PropertyName = "NodalPoint")]
        public string NodalPoint { set; get; }

        [JsonProperty(PropertyName = "SourceID")]
        public string SourceID { set; get; }
        [JsonProperty(PropertyName = "DestinationID")]
        public string DestinationID { set; get; }
        [JsonProperty(PropertyName = "SourceLat")]
        public string SourceLat { set; get; }
        [JsonProperty(PropertyName = "SourceLng")]
        public string SourceLng { set; get; }
        [JsonProperty(PropertyName = "DestinationLat")]
        public string DestinationLat { set; get; }
        [JsonProperty(PropertyName = "DestinationLng")]
        public string DestinationLng { set; get; }

        [JsonProperty(PropertyName = "TripNumber")]
        public string TripNumber { set; get; }
        [JsonProperty(PropertyName = "TripID")]
        public string TripID { set; get; }
        [JsonProperty(PropertyName = "Escort")]
        public string Escort { set; get; }
        [JsonProperty(PropertyName = "EscortName")]
        public string EscortName { set; get; }

        [JsonProperty(PropertyName = "EscortMobileNo")]
        public string EscortMobileNo { set; get; }
        [JsonProperty(PropertyName = "Status")]
        public string Status { set; get; }
        [JsonProperty(PropertyName = "CheckInOTP")]
        public string CheckInOTP { set; get; }
        [JsonProperty(PropertyName = "CheckOutOTP")]
        public string CheckOutOTP { set; get; }

        [JsonProperty(PropertyName = "CheckInTime")]
        public string CheckInTime { set; get; }
        [JsonProperty(PropertyName = "CheckOutTime")]
        public string CheckOutTime { set; get; }
        /// <summary>
        /// The JSON key NoShowTime lands in NoShowDateTime, so code must read it under the property
        /// name while the JSON keeps the key.
        /// </summary>
        [JsonProperty(PropertyName = "NoShowTime")]
        public string NoShowDateTime { set; get; }

        /// <summary>
        /// These have no attribute, so by Json.NET default they map to keys of their own names, not
        /// to NoShowTime, CheckInTime or CheckOutTime above.
        /// </summary>
        public string NoShowTimeNew { set; get; }
        public string CheckInDateTime { set; get; }
        public string CheckOutDateTime { set; get; }


        /// <summary>
        /// A JSON null for these bool keys makes Json.NET throw, since a bool cannot hold null; a
        /// missing key leaves false.
        /// </summary>
        [JsonProperty(PropertyName = "IsCheckInOTPValidationDone")]
        public bool IsCheckInOTPValidationDone {set;get;}
        [JsonProperty(PropertyName = "IsCheckOutOTPValidationDone")]
        public bool IsCheckOutOTPValidationDone {set;get;}
        [JsonProperty(PropertyName = "IsNoShow")]
        public bool IsNoShow { set; get; }

        [JsonProperty(PropertyName = "CheckInLat")]
        public string CheckInLat { set; get; }
        [JsonProperty(PropertyName = "CheckInLong")]
        public string CheckInLong { set; get; }
        [JsonProperty(PropertyName = "CheckOutLat")]
        public string CheckOutLat { set; get; }
        [JsonProperty(PropertyName = "CheckOutLong")]
        public string CheckOutLong { set; get; }

        [JsonProperty(PropertyName = "NoShowLat")]
        public string NoShowLat { set; get; }
        [JsonProperty(PropertyName = "NoShowLong")]
        public string NoShowLong { set; get; }
        [JsonProperty(PropertyName = "StartLat")]
        public string StartLat { set; get; }
        [JsonProperty(PropertyName = "StartLong")]
        public string StartLong { set; get; }

        [JsonProperty(PropertyName = "IsIVR")]
        public bool IsIVR { set; get; }
        [JsonProperty(PropertyName = "TripDuration")]
        public string TripDuration { set; get; }
        [JsonProperty(PropertyName = "TripDistance")]
        public string TripDistance { set; get; }
        [JsonProperty(PropertyName = "Type")]
        public string Type { set; get; }
        /// <summary>
        /// Unlike the other flags these two are strings, so a truth test has to compare text.
        /// </summary>
        [JsonProperty(PropertyName = "IsNoshowenable")]
        public string IsNoshowenable { set; get; }
        [JsonProperty(PropertyName = "IsCheckoutdisable")]
        public string IsCheckoutdisable { set; get; }

        /// <summary>
        /// From here on most members have no JsonProperty attribute, and nothing in this class
        /// assigns them, so they stay null or false until outside code sets them.
        /// </summary>
        public string Facility { set; get; }
        public string ImgChkIn { set; get; }
        public string ImgChkOut { set; get; }
        public string ImgNoShow { set; get; }
        public string TextColorCall { set; get; }
        public string TextColorChkIn { set; get; }
        public string TextColorChkOut { set; get; }
        public string TextChkIn { set; get; }
        public string TextChkOut { set; get; }
        public string TextColorNoShow { set; get; }

        public string ColorBoxChkIn { set; get; }
        public string ColorBoxChkOut { set; get; }

        public bool IsCallVisible { set; get; }
        public bool IsNaviVisible { set; get; }
        public string Navigate_Lat { set; get; }
        public string Navigate_Long { set; get; }


        public string AssociateLat { set; get; }
        public string AssociateLng { set; get; }

        public string AssociateChkoutLat { set; get; }
        public string AssociateChkoutLng { set; get; }

        public string FinalDestination { set; get; }

        /// <summary>
        /// These names start lowercase, so by Json.NET default their keys start lowercase as well.
        /// </summary>
        public bool isPrevCheckInPending { set; get; }

        public bool isPrevCheckOutPending { set; get; }

        /// <summary>
        /// Each Skipped field is an independent string, and nothing ties together the ID, details,
        /// OTP and coordinates of one skipped associate.
        /// </summary>
        public string SkippedChkInAssociateID { set; get; }
        public string SkippedChkInAssociateDetails { set; get; }
        public string SkippedChkOutAssociateID { set; get; }
        public string SkippedChkOutAssociateDetails { set; get; }

        public string SkippedChkInOTP { set; get; }
        public string SkippedChkOutOTP { set; get; }

       

        public string SkippedAssociateChkInLat { set; get; }
        public string SkippedAssociateChkInLng { set; get; }

        public string SkippedAssociateChkOutLat { set; get; }
        public string SkippedAssociateChkOutLng { set; get; }

        public string GreenRedImg { set; get; }

        [JsonProperty(PropertyName = "NoShowReason")]
        public string NoShowReason { set; get; }
        [JsonProperty(PropertyName = "EndRideReason")]
        public string EndRideReason { set; get; }
        /// <summary>
        /// The JSON key SplCondition fills SpecialCondition. Renaming the property leaves the key
        /// as it is, but editing the key string stops the value from being read.
        /// </summary>
        [JsonProperty(PropertyName = "SplCondition")]
        public string SpecialCondition { set; get; }

        /// <summary>
        /// Computed on every read from AssociateID and AssociateName: "101" and "Guest" give "101 -
        /// Guest". string.Format prints null as empty, so two nulls give " - ". It has no setter,
        /// so Json.NET writes it out but ignores it when reading.
        /// </summary>
        public string AssociateDetails{
        get { return string.Format("{0} - {1}", this.AssociateID, this.AssociateName); }
        }

        public bool IsCallDisabled { set; get; }
        public bool IsChkInDisabled { set; get; }
        public bool IsChkOutDisabled { set; get; }
        public bool IsNoShowDisabled { set; get; }

        public bool IsShow { set; get; }
        public bool IsNoShowAssociate { set; get; }
        /// <summary>
        /// These strings are separate from isPrevCheckInPending and isPrevCheckOutPending, and
        /// nothing here keeps them in step.
        /// </summary>
        [JsonProperty(PropertyName = "PrevCheckin")]
        public string PrevCheckin { set; get; }
        [JsonProperty(PropertyName = "PrevCheckout")]
        public string PrevCheckout { set; get; }
        
    }
}

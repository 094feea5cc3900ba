/*
 * Deserialization target for the mobile-number check response. It carries pending and accepted
 * trip info, the OTP and timers, the token, app version rules, the server date, the driver name
 * and several configuration version numbers. It also holds the driver, vehicle, facility and city
 * IDs. Most properties name their JSON key explicitly, and some keys differ from the property
 * name.
 */
using Newtonsoft.Json;
using BribeRia.ModelClasses;
using System;

namespace BribeRia.ModelClasses
{
    public class MobileDetails
    {
        [JsonProperty(PropertyName = "MobileNumber")]
        public string MobileNumber { get; set; }
        [JsonProperty(PropertyName = "PendingTrip")]
        public string PendingTrip { get; set; }
        [JsonProperty(PropertyName = "PendingTripDate")]
        public string PendingTripDate { get; set; }
        [JsonProperty(PropertyName = "AcceptedTrip")]
        public string AcceptedTrip { get; set; }
        [JsonProperty(PropertyName = "Is_Active_Driver")]
        public bool Is_Active_Driver { get; set; }
        [JsonProperty(PropertyName = "OTP")]
        public string OTP { get; set; }
        [JsonProperty(PropertyName = "Timer")]
        public string Timer { get; set; }
        /// <summary>
        /// RedirectTimer is an int, while Timer stays a string.
        /// </summary>
        [JsonProperty(PropertyName = "RedirectTimer")]
        public int RedirectTimer { get; set; }
        [JsonProperty(PropertyName = "Token")]
        public string Token { get; set; }
        /// <summary>
        /// Has no JsonProperty, so Newtonsoft matches it by the property name "Error".
        /// </summary>
        public string Error { get; set; }
        /// <summary>
        /// The JSON key "Version" fills LatestVersion.
        /// </summary>
        [JsonProperty(PropertyName = "Version")]
        public string LatestVersion { get; set; }
        [JsonProperty(PropertyName = "Is_Update_Required")]
        public bool IsUpdateRequired { get; set; }
        [JsonProperty(PropertyName = "MinimumVersion")]
        public string MinimumVersion { get; set; }
        /// <summary>
        /// The server date arrives as a string under "Curr_Date" and is not parsed here.
        /// </summary>
        [JsonProperty(PropertyName = "Curr_Date")]
        public string SqlCurrentDatetime { get; set; }
        [JsonProperty(PropertyName = "DriverName")]
        public string DriverName { get; set; }
        /// <summary>
        /// The version fields are doubles, so callers compare them as numbers, not as text.
        /// </summary>
        [JsonProperty(PropertyName = "GeoZoneVersion")]
        public double GeoZoneVersion { get; set; }
        [JsonProperty(PropertyName = "Server_Port_Version")]
        public double PortVersion { get; set; }
        [JsonProperty(PropertyName = "Speed_Version")]
        public double SpeedVersion { get; set; }
        [JsonProperty(PropertyName = "GPSFacilitiesVersion")]
        public double GPSFacVersion { get; set; }
        [JsonProperty(PropertyName = "DeviationRadiusVersion")]
        public double DeviationRadVersion { get; set; }
        [JsonProperty(PropertyName = "StartEndRadiusVer")]
        public double StartEndRadiusVer { get; set; }
        /// <summary>
        /// These IDs are non-nullable ints. A JSON null for one of them makes Newtonsoft
        /// deserialization fail, and a missing key leaves it at 0.
        /// </summary>
        [JsonProperty(PropertyName = "DriverID")]
        public int DriverID { get; set; }
        [JsonProperty(PropertyName = "VehicleID")]
        public int VehicleID { get; set; }
        [JsonProperty(PropertyName = "FacilityID")]
        public int FacilityID { get; set; }
        [JsonProperty(PropertyName = "CityID")]
        public int CityID { get; set; }


    }
}

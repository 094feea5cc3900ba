/*
 * JSON shapes for phone identity details and for a single-string output wrapper.
 */
using Newtonsoft.Json;

namespace BribeRia.ModelClasses
{
    public class PhoneDetails
    {
        /// <summary>
        /// The JSON key "IMEINumber" fills UniqueNumber_1.
        /// </summary>
        [JsonProperty(PropertyName = "IMEINumber")]
        public string UniqueNumber_1 { get; set; }

        /// <summary>
        /// The JSON key "MACAddress" fills SerialNo.
        /// </summary>
        [JsonProperty(PropertyName = "MACAddress")]
        public string SerialNo { get; set; }

        [JsonProperty(PropertyName = "SIMNumber")]
        public string SIMNumber { get; set; }

        [JsonProperty(PropertyName = "Is_Active_Driver")]
        public bool IsActiveDriver { get; set; }

        [JsonProperty(PropertyName = "OTP")]
        public string OTP { get; set; }

        [JsonProperty(PropertyName = "MobileNumber")]
        public string MobileNumber { get; set; }

        /// <summary>
        /// These three have no JsonProperty, so they serialize under their own property names.
        /// </summary>
        public string DeviceModel { get; set; }
        public bool SIMState { get; set; }
        public bool Multi_SIM { get; set; }

        [JsonProperty(PropertyName = "ValidateFlag")]
        public string ValidateFlag { get; set; }
    }

    /// <summary>
    /// Wraps one string under the JSON key "OutputDetails".
    /// </summary>
    public class OutputDetail
    {
        [JsonProperty(PropertyName = "OutputDetails")]
        public string OutputDetails { get; set; }
    }
}

/*
 * Carries driver and vehicle profile fields, which Json.NET fills through attributes from JSON
 * keys of the same names. Dates such as license expiry and date of birth stay strings, so
 * comparing them needs parsing first.
 */
using Newtonsoft.Json;

namespace BribeRia.ModelClasses
{
    public class ProfileDetails
    {
               [JsonProperty(PropertyName = "VehicleNo")]
               public string VehicleNo { set; get; }
               [JsonProperty(PropertyName = "DriverName")]
               public string DriverName { set; get; }
               [JsonProperty(PropertyName = "DriverID")]
               public string DriverID { set; get; }
               [JsonProperty(PropertyName = "MobileNo")]
               public string MobileNo { set; get; }
               [JsonProperty(PropertyName = "LicenseNo")]
               public string LicenseNo { set; get; }
               /// <summary>
               /// This is an int, so a missing key leaves 0 and a non-numeric JSON value fails
               /// deserialization.
               /// </summary>
               [JsonProperty(PropertyName = "DriverExperience")]
               public int DriverExperience { set; get; }
               [JsonProperty(PropertyName = "BadgeNumber")]
               public string BadgeNumber { set; get; }
               [JsonProperty(PropertyName = "DriverLicenseExpiry")]
               public string DriverLicenseExpiry { set; get; }
              [JsonProperty(PropertyName = "DriverDOB")]
               public string DriverDOB { set; get; }
               [JsonProperty(PropertyName = "VendorName")]
               public string VendorName { set; get; }
               [JsonProperty(PropertyName = "DriverBadgeExpiry")]
               public string DriverBadgeExpiry { set; get; }
               [JsonProperty(PropertyName = "IsOwner")]
               public bool IsOwner { set; get; }
             
               /// <summary>
               /// The only member without a JsonProperty attribute; nothing here sets it or derives
               /// it from IsOwner.
               /// </summary>
               public bool IsDriverOnly { set; get; }
    }
}

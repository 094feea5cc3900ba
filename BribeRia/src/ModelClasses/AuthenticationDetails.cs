/*
 * Plain holder pairing a mobile number and token with device and SIM identifiers.
 */
namespace BribeRia.ModelClasses
{
    public class AuthenticationDetails
    {
        public string MobileNumber { get; set; }
        public string Token { get; set; }
        public string UniqueNumber { get; set; }
        public string SIMSerialNumber { get; set; }

    }
}

using BribeRia.HelperClasses;

namespace BribeRia.ConfigurationClass
{
    /// <summary>
    /// The session's token and mobile number as the request headers send them. Loaded from the
    /// temp file on first use and again after each write of it (GetMobileDetails).
    /// </summary>
    public class TempConfigDetails
    {
        static TempConfigDetails instance;

        public string Token { get; set; } = string.Empty;
        public string MobileNumber { get; set; } = string.Empty;

        public static TempConfigDetails Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TempConfigDetails();
                    GetMobileDetails.RefreshStaticTempObject();
                }
                return instance;
            }
        }
    }
}

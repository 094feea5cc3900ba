/*
 * Holds the device and SIM details gathered for authentication in a single shared instance,
 * exposed through a lazily created static accessor.
 */
namespace BribeRia.ModelClasses
{
    public class AuthenticateObject
    {
        private static AuthenticateObject instance;

        /// <summary>
        /// Creates the object on first read. Every later read returns that same object, so a value
        /// set by one caller stays visible to all others until it is overwritten.
        /// </summary>
        public static AuthenticateObject AuthInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ModelClasses.AuthenticateObject();
                }
                return instance;
            }
        }
        public string SIMNumber { get; set; }

        public string MobileNumber { get; set; }

        public string UniqueNumber { get; set; }

        /// <summary>
        /// Defaults to false until a caller sets it.
        /// </summary>
        public bool Is_Multi_SIM { get; set; }

        public string Pin { get; set; }

        public string DeviceModel { get; set; }

        public string SerialNo { get; set; }

        public string ValidateFlag { get; set; }

        public string AppVersion { get; set; }

        public string ConfigVersion { get; set; }

        public string DeviceAndroidVersion { get; set; }

        public string RAMSize { get; set; }

        public string NetworkName { get; set; }

        public string MobileABI { get; set; }

    }
}

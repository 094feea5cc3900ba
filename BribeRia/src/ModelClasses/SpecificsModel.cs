/*
 * Device and app details for the driver's phone. Every field is a string, including the
 * background-enabled flag.
 */
namespace BribeRia.ModelClasses
{
    public class SpecificsModel
    {
        public string DriverMobNo { get; set; }
        public string DeviceModel { get; set; }
        public string AndroidVersion { get; set; }
        public string NetWorkName { get; set; }
        public string ABI { get; set; }
        public string AppVersion { get; set; }
        public string IsBackgroundEnabled { get; set; }

    }
}

// Stand-in device: the settings file (stubs/Android/device.json, or the file named by BRIBERIA_DEVICE)
// that says what the phone is and what state it is in. Tests and the launcher change it at run time.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Android.StandIn
{
    public class DeviceSettings
    {
        public LocationFix Location { get; set; } = new LocationFix();
        public BatteryState Battery { get; set; } = new BatteryState();
        public NetworkState Network { get; set; } = new NetworkState();
        public SimState Sim { get; set; } = new SimState();
        public string Imei { get; set; } = "356938035643809";
        public OsInfo Os { get; set; } = new OsInfo();
        public long RamMb { get; set; } = 3072;
        public string Abi { get; set; } = "arm64-v8a";
        public bool PlayServices { get; set; } = true;
        public bool CanDrawOverlays { get; set; } = true;
        public bool NotificationsEnabled { get; set; } = true;
        public bool NotificationPolicyAccess { get; set; } = true;
        public bool BackgroundData { get; set; } = true;
        /// <summary>Granted permissions ("android.permission.X"); null grants every permission.</summary>
        public List<string> PermissionsGranted { get; set; }
        /// <summary>What the user answers to a runtime permission request: true allows.</summary>
        public bool AllowPermissionRequests { get; set; } = true;
        public ScreenInfo Screen { get; set; } = new ScreenInfo();
        /// <summary>The app's private data folder; empty gives a folder under the system temp folder.</summary>
        public string DataDir { get; set; }
        /// <summary>Host name → base address ("http://127.0.0.1:5080") the network sends it to.</summary>
        public Dictionary<string, string> Hosts { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static DeviceSettings Load(string path = null)
        {
            path = path ?? Environment.GetEnvironmentVariable("BRIBERIA_DEVICE");
            if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "device.json");
            var settings = File.Exists(path) ? JsonConvert.DeserializeObject<DeviceSettings>(File.ReadAllText(path)) : new DeviceSettings();
            settings.Hosts = new Dictionary<string, string>(settings.Hosts ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase);
            return settings;
        }

        public bool IsGranted(string permission) => PermissionsGranted == null || PermissionsGranted.Contains(permission);
    }

    public class LocationFix
    {
        public bool Enabled { get; set; } = true;
        public double Latitude { get; set; } = 12.9716;
        public double Longitude { get; set; } = 77.5946;
        public float Accuracy { get; set; } = 5;
        public float Speed { get; set; }
    }

    public class BatteryState
    {
        public int Percent { get; set; } = 80;
        /// <summary>Charging, Discharging, Full, NotCharging.</summary>
        public string Status { get; set; } = "Discharging";
        /// <summary>Battery, Ac, Usb, Wireless.</summary>
        public string PowerSource { get; set; } = "Battery";
    }

    public class NetworkState
    {
        public bool Connected { get; set; } = true;
        /// <summary>Wifi or Mobile.</summary>
        public string Type { get; set; } = "Mobile";
        /// <summary>A telephony network type name (Lte, Hspa, Edge…).</summary>
        public string Subtype { get; set; } = "Lte";
        public string Operator { get; set; } = "Airtel";
    }

    public class SimState
    {
        public bool Ready { get; set; } = true;
        public string Serial { get; set; } = "89910000000000000001";
        public int Count { get; set; } = 1;
    }

    public class OsInfo
    {
        public string Release { get; set; } = "9";
        public int Sdk { get; set; } = 28;
        public string Model { get; set; } = "Pixel 3";
        public string Manufacturer { get; set; } = "Google";
        public string Brand { get; set; } = "google";
    }

    public class ScreenInfo
    {
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 2160;
        public float Density { get; set; } = 3f;
    }
}

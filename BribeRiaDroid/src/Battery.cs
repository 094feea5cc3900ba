/*
 * Answers battery questions on Android by reading the sticky battery-changed broadcast each time a
 * property is read. The broadcast's charge level, status and plug extras are mapped onto the app's
 * own enums. The class is registered as a Xamarin.Forms dependency, so shared code reaches it
 * through DependencyService.
 */
using Android.Content;
using Android.OS;
using BribeRia.Droid;
using BribeRia.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(Battery))]
namespace BribeRia.Droid
{
    /// <summary>
    /// IBattery on Android, read from the sticky ACTION_BATTERY_CHANGED broadcast.
    /// </summary>
    public class Battery : IBattery
    {
        private static Intent BatteryIntent()
        {
            // Registering a null receiver only returns the last sticky broadcast and subscribes to
            // nothing. Each property calls this anew, so every read is current, but two properties
            // may come from different broadcasts.
            return Android.App.Application.Context.RegisterReceiver(null, new IntentFilter(Intent.ActionBatteryChanged));
        }

        public int RemainingChargePercent
        {
            get
            {
                var intent = BatteryIntent();
                int level = intent.GetIntExtra(BatteryManager.ExtraLevel, -1);
                int scale = intent.GetIntExtra(BatteryManager.ExtraScale, -1);
                // The percent is level over scale, rounded down: level 37 of scale 50 gives 74. A
                // scale that is missing (-1) or zero gives -1 rather than a division by it.
                return scale > 0 ? (int)System.Math.Floor(level * 100d / scale) : -1;
            }
        }

        public BribeRia.Interfaces.BatteryStatus Status
        {
            get
            {
                // A missing status extra reads as -1, matches no case and ends up as Unknown.
                switch ((Android.OS.BatteryStatus)BatteryIntent().GetIntExtra(BatteryManager.ExtraStatus, -1))
                {
                    case Android.OS.BatteryStatus.Charging:
                        return BribeRia.Interfaces.BatteryStatus.Charging;
                    case Android.OS.BatteryStatus.Discharging:
                        return BribeRia.Interfaces.BatteryStatus.Discharging;
                    case Android.OS.BatteryStatus.Full:
                        return BribeRia.Interfaces.BatteryStatus.Full;
                    case Android.OS.BatteryStatus.NotCharging:
                        return BribeRia.Interfaces.BatteryStatus.NotCharging;
                    default:
                        return BribeRia.Interfaces.BatteryStatus.Unknown;
                }
            }
        }

        public PowerSource PowerSource
        {
            get
            {
                switch ((BatteryPlugged)BatteryIntent().GetIntExtra(BatteryManager.ExtraPlugged, -1))
                {
                    case BatteryPlugged.Ac:
                        return PowerSource.Ac;
                    case BatteryPlugged.Usb:
                        return PowerSource.Usb;
                    case BatteryPlugged.Wireless:
                        return PowerSource.Wireless;
                    // Zero means no charger is plugged in, so the phone runs on its battery. A
                    // missing extra (-1) or any other value becomes Other.
                    case 0:
                        return PowerSource.Battery;
                    default:
                        return PowerSource.Other;
                }
            }
        }
    }
}

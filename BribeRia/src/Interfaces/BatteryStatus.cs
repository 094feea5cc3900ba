/*
 * Lists the charging states an IBattery implementation can report.
 */
namespace BribeRia.Interfaces
{
    public enum BatteryStatus
    {
        Charging,
        Discharging,
        Full,
        NotCharging,
        Unknown
    }
}

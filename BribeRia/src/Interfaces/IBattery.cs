/*
 * Exposes charge percentage, charging status and power source as read-only values.
 */
namespace BribeRia.Interfaces
{
    public interface IBattery
    {
        int RemainingChargePercent { get; }
        BatteryStatus Status { get; }
        PowerSource PowerSource { get; }
    }
}

namespace BribeRia.Interfaces
{
    /// <summary>
    /// The power source enum used by IBattery.
    /// </summary>
    public enum PowerSource
        {
            Battery,
            Ac,
            Usb,
            Wireless,
            Other
        }
}

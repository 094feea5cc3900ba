namespace BribeRia.Interfaces
{
    /// <summary>
    /// Though the file is named after the TCP service, this holds only the power source enum used
    /// by IBattery.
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

namespace BribeRia.Interfaces
{
    /// <summary>
    /// Connection states, named as the platform's network states.
    /// </summary>
    public enum State
    {
        Connecting,
        Connected,
        Suspended,
        Disconnecting,
        Disconnected,
        Unknown
    }

    public interface IWifiManager
    {
        /// <summary>
        /// State of the active data connection.
        /// </summary>
        State WifiNetConnectivity();
    }
}

/*
 * Holds one server address entry with its port and active flag, all as strings.
 */
namespace BribeRia.EntityModel
{
    public class ServerPortList
    {
        public ServerPortList()
        {
        }

        public string ServerIP { get; set; }
        public string Port { get; set; }
        public string IsActive { get; set; }
    }
}

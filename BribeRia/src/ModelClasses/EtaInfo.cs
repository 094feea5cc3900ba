/*
 * Class with no data; it has only a parameterless constructor.
 */
namespace BribeRia.ModelClasses
{
    public class EtaInfo
    {
        public EtaInfo()
        {
        }       
    }
}

/*
 * Declares one GPS check method that returns nothing, being void.
 */
namespace BribeRia.Interfaces
{
    public interface IGPSReceiver
    {
        void IsGPSEnabled();
    }
}

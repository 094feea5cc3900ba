/*
 * Declares one setup call for push tracking data, returning nothing.
 */
namespace BribeRia.TcpListener
{
    public interface IBackgroundPushClient
    {
        void InitPushTrackingData();
    }
}

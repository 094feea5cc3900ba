/*
 * Declares a single call to obtain an SMS OTP, returning nothing.
 */
namespace BribeRia.Interfaces
{
    public interface IReadSMS
    {
        void GetMySMSOTP();        
    }
}

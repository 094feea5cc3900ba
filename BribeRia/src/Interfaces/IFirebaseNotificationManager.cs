/*
 * Declares Firebase messaging setup for a mobile number and reading the current token.
 */
namespace BribeRia.Interfaces
{
    public interface IFirebaseNotificationManager { 
    void InitializeFirebaseMessagingService(string mobilenumber, bool isNewTokenNeeded);
        string GetCurrentInstanceToken();
    }
}

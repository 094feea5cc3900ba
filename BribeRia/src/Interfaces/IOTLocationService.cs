/*
 * Declares location services: the current fix, trip distance that is started and then stopped with
 * a returned total, per-associate check-in logging and check-out distance, plus showing messages,
 * launching navigation, dialing a number and enabling location.
 */
using Android.Locations;

namespace BribeRia.Interfaces
{
    public interface IOTLocationService
    {
        Location GetCurrentLocation();
        double GetDistanceTraveled();
        void StartTripDistanceCalculation();
        double StopTripDistanceCalculation();
        void LogLocationOnAssociateCheckIn(string associateId);
        double GetDistanceTravelledOnAssociateCheckOut(string associateId);
        double CalculateDistance(Location p1, Location p2);
        void ShowMessage(string message);
        void LaunchNavigation(string lat, string lng);
        void DialNumber(string MobNumber);
        void SetLocationEnabled();
    }
}

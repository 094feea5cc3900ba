/*
 * Declares Android location tracking: current fix, trip-bound start and stop of updates, distance
 * between two Locations, timers and an assisted GPS reset.
 */
using Android.Locations;

namespace BribeRia.Interfaces
{
    public interface ILocService
    {
        Location GetCurrentLocation();
        bool StartLocationUpdates(string mobno, string tripID, bool isTripAccepted, bool isCheckAndStart);
        void StopLocationUpdates(bool isStop, bool isTripAccepted, bool isCheckAndStop);
        double CalculateDistance(Location p1, Location p2);
        void StartTimers();

        bool ResetAGPS();
    }
}

/*
 * Maps named configuration entries to fixed integer keys, so code can cast between an entry and
 * its number in either direction. Each member's value is set explicitly rather than by position,
 * and the sequence has gaps (nothing sits between 4 and 15, for example), so reordering or
 * inserting members never shifts an existing key.
 */
namespace BribeRia.Droid
{
    /// <summary>
    /// Casting an integer that matches no member, such as 5, still yields an EnumConfigDetails
    /// value without throwing; it simply has no name, so ToString returns the digits and
    /// Enum.IsDefined returns false.
    /// </summary>
    public enum EnumConfigDetails
    {
        distanceAround = 1,
        redirectTimer = 2,
        Reject_SLA_Drop = 3,
        Reject_SLA_PickUp = 4,
        /// <summary>
        /// Keys jump here from 4 to 15. Any new member must take a number no other member uses,
        /// because C# lets two members share a value, and converting that value back to a name
        /// would then be ambiguous.
        /// </summary>
        ConfigVersion = 15,
        Is_GZIP_Required = 16,
        MinAllowedDate = 18,
        MaxAllowedDate = 19,
        AppDateTimeSLAinMinutes = 20,
        GPS_Accuracy = 21,
        GPS_Interval_Sec = 22,
        LowBatterySLA = 23,
        GPS_TimerPush_Sec = 24,
        Emergency_ContactNo = 25,
        IVR_No = 26,
        MissedSignals_timer = 28,
        MapZoom_Value = 29,
        MinAndroidSupport = 30,
        StartLocValidation = 31,
        MessageVer = 32,
        Message = 33,
        serverIp = 34,
        serverPort1 = 35,
        serverPort2 = 36,
        serverPort3 = 37,
        serverPort4 = 38,
        IsGPSSignals_Pushing = 39,
        IsEmergencyWindow = 41,
        distanceAroundNight = 44,
        distance_starttime_AM = 45,
        distance_endtime_PM = 46,
        IsWithinLatLngEnabled = 47,
        MobileAttenEnabled = 49,
        geofence_Records_Push_Count = 51,
        Geofence_Pusher_Timer = 52,
        IsGeofenceEnabled = 53,
        Geofence_Dequeue_Timer = 54,
        RoundtripEscortchk = 58,
        IsAutoEndPopupEnabled = 62,
        OverSpeedPushCount = 63,
        IsOverSpeedEnabled = 64,
        OverSpeed_Pusher_Timer = 65,
        Speed_Start_AM = 66,
        Speed_Start_PM = 67,
        Speed_AM_Value = 68,
        Speed_PM_Value = 69,
        GPSMissed_Push_Count = 72,
        IsPanicEnabled = 75,
        SMSPanicNumber = 76,
        IsDeviceTimeEnabled = 80,
        IsTollCountEnabled = 81,
        IsCheckinOutSquenceWise = 84,
        GPS_PushTimer_viaAPI = 90,
        GPS_Facilities_Enabled = 91,
        GPSViaAPI_PushCount = 92,
        AllowMissedSignalsViaAPI = 93,
        IsAsyncGPSEnabled = 94,
        acc1 = 98,
        acc2 = 99,
        acc3 = 100,
        subtractSpeed1 = 101,
        subtractSpeed2 = 102,
        subtractSpeed3 = 103,
        IsSpeedSubtractEnabled = 104,
        StartRide_SLA = 105,
        IsHttpLogExcepEnabled = 106,
        IsStartSLAEnabled = 107,
        PanicReason = 108,
        Checkin_OutRangeEnabledCities = 109,
        MaxSpeedAllowedinkms = 110,
        NoShowWithinRangeEnabledCities = 111,
        GPS_CurrLoc_Accuracy = 112,
        IsGoogleSpeedEnabled = 114,
        StartRadiusinMtrs = 116,
        EndRadiusinMtrs = 117,
        StartEndRadiusVer = 118,
        IsDeviationPanicEnabled = 119,
        DeviationPanicAccuracy = 120,
        DeviationPanicTimer = 121,
        DeviationPanicKMS = 122,
        DeviationSignalsCount = 124,
        DeviationTriggerInMinutes =125
    };
}

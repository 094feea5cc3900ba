/*
 * Implements the phone-details and Wi-Fi interfaces on Android as a Xamarin.Forms dependency
 * service. Login data lives in one XML file in the personal folder: SetTempFile rebuilds it with
 * empty elements, then RefreshTempFile fills them with the token, mobile number, SIM and device
 * identifiers from GetMyPhoneDetails and configuration values; ReadTempFile, ReadTempField and
 * UpdateToken read or edit it, and LogOut deletes it. Three connectivity methods share one gate,
 * an active network that is available, connected and not in a poor state, before IsConnectionFast
 * or the name lookup decides. The remaining methods report device facts and register or unregister
 * broadcast receivers held as shared instances.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Telephony;
using Android.Views;
using Android.Widget;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Locations;
using System.Xml;
using BribeRia.ModelClasses;
using BribeRia;
using Java.Lang;
using Java.Lang.Reflect;
using Android.Telephony.Gsm;
using BribeRia.Droid.Recievers;
using Xamarin.Forms;
using Com.Google.Android.Gms.Auth.Api.Phone;
using Android.Gms.Tasks;
using static Java.Util.Jar.Attributes;

[assembly: Dependency(typeof(BribeRia.Droid.TelephonyManagerService))]

namespace BribeRia.Droid
{
    public class TelephonyManagerService : BribeRia.Interfaces.IReadPhoneDetailsService, BribeRia.Interfaces.IWifiManager
    {
        protected Android.Gms.Common.Apis.GoogleApiClient mGoogleApiClient;
        protected Android.Gms.Location.LocationRequest mLocationRequest;
        protected Android.Gms.Location.LocationSettingsRequest mLocationSettingsRequest;

        static Android.App.Activity _activity1;
        static TelephonyManagerService instance = null;
        /// <summary>
        /// Creates the object on the first read and returns that same object on every later read.
        /// </summary>
        public static TelephonyManagerService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TelephonyManagerService();
                }
                return instance;
            }
        }

        //Check Is xml file exists
        public bool IsTempFileExist()
        {
            try
            {
                var folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                if (File.Exists(Path.Combine(folderPath, "OTTempfile.XML")))
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        //Read Temp file
        public AuthenticationDetails ReadTempFile()
        {
            try
            {
                if (IsTempFileExist())
                {
                
                    AuthenticationDetails _authenticationDetails = new AuthenticationDetails();
                    var folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                    XmlDocument myxmldoc = new XmlDocument();
                    myxmldoc.Load(Path.Combine(folderPath, "OTTempfile.XML"));

                    // SetTempFile writes AppDetails as the document root, so this matches one
                    // node; if there were several, the last one's values would win, and with none
                    // the fields keep their defaults.
                    XmlNodeList xnl = myxmldoc.SelectNodes("//AppDetails");


                    foreach (XmlNode xn in xnl)
                    {
                        _authenticationDetails.Token = xn["Token"] == null ? "" : xn["Token"].InnerText;
                        _authenticationDetails.MobileNumber = xn["MobileNo"] == null ? "" : xn["MobileNo"].InnerText;
                        _authenticationDetails.SIMSerialNumber = xn["SIMSerialNo"] == null ? "" : xn["SIMSerialNo"].InnerText;
                        _authenticationDetails.UniqueNumber = xn["IMEINo"] == null ? "" : xn["IMEINo"].InnerText;
                    }
                    return _authenticationDetails;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }


        //read tempfield
        public string ReadTempField(string field)
        {
            try
            {
                if (IsTempFileExist())
                {
                    var folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                    XmlDocument myxmldoc = new XmlDocument();
                    myxmldoc.Load(Path.Combine(folderPath, "OTTempfile.XML"));

                    XmlNodeList xnl = myxmldoc.SelectNodes("//AppDetails");
                    string fieldValue = string.Empty;
                    foreach (XmlNode xn in xnl)
                    {
                        fieldValue = xn[field] == null ? "" : xn[field].InnerText;
                    }

                    return fieldValue;
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        //Delete xml file if it exists
        public bool LogOut()
        {
            try
            {
                var folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                if (File.Exists(Path.Combine(folderPath, "OTTempfile.XML")))
                {
                    File.Delete(Path.Combine(folderPath, "OTTempfile.XML"));
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }


        //Create xml file
        public AuthenticationDetails SetTempFile(string token, string mobileNo, Collection<ConfigDetails> configdetails)//token and mobile
        {
            try
            {
                var folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                if (File.Exists(Path.Combine(folderPath, "OTTempfile.XML")))
                {
                    File.Delete(Path.Combine(folderPath, "OTTempfile.XML"));
                }

                XmlDocument myxmldoc = new XmlDocument();

                // AppDetails is the document root, which the readers locate with the //AppDetails
                // query.
                XmlNode addDetails = myxmldoc.CreateElement("AppDetails");
                myxmldoc.AppendChild(addDetails);

                XmlNode element = myxmldoc.CreateElement("Token");
                element.InnerText = "";
                addDetails.AppendChild(element);


                element = myxmldoc.CreateElement("MobileNo");
                element.InnerText = "";
                addDetails.AppendChild(element);

                element = myxmldoc.CreateElement("SIMSerialNo");
                element.InnerText = "";
                addDetails.AppendChild(element);

                element = myxmldoc.CreateElement("IMEINo");
                element.InnerText = "";
                addDetails.AppendChild(element);
                try
                {
                    // Each key is handled in its own try, so a key that is not an integer string
                    // is skipped without stopping the others; a null collection throws on Count
                    // and the outer catch leaves only the four fixed elements.
                    for (int i = 0; i < configdetails.Count; i++)
                    {
                        try
                        {
                            // Example: a Key of "3" gives an element only if 3 is a defined
                            // EnumConfigDetails value, and the element is named after that
                            // member's name.
                            bool isDefined = System.Enum.IsDefined(typeof(EnumConfigDetails), System.Convert.ToInt32(configdetails[i].Key));
                            if (isDefined == true)
                            {
                                // Two entries with the same key append two elements of the same
                                // name; RefreshTempFile's indexer finds only the first, so only
                                // that one receives a value.
                                element = myxmldoc.CreateElement(Convert.ToString((EnumConfigDetails)System.Convert.ToInt32(configdetails[i].Key)));
                                element.InnerText = "";
                                addDetails.AppendChild(element);
                            }
                        }
                        catch { }
                    }
                }
                catch
                {

                }
                // The skeleton must be saved before the refresh, because RefreshTempFile reloads
                // the file from disk and does nothing when it is absent.
                myxmldoc.Save(Path.Combine(folderPath, "OTTempfile.XML"));
                return RefreshTempFile(token, mobileNo, configdetails);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Relies on the skeleton from SetTempFile: a missing fixed element makes the indexer
        /// return null and the assignment throw, and with no catch here the exception reaches
        /// SetTempFile, which returns null. The returned object mirrors the values written to the
        /// file.
        /// </summary>
        private AuthenticationDetails RefreshTempFile(string token, string mobileNo, Collection<ConfigDetails> configdetails)
        {
            if (IsTempFileExist())
            {
                AuthenticationDetails _authenticationDetails = new AuthenticationDetails();
                var folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                XmlDocument myxmldoc = new XmlDocument();
                myxmldoc.Load(Path.Combine(folderPath, "OTTempfile.XML"));

                XmlNodeList xnl = myxmldoc.SelectNodes("//AppDetails");


                foreach (XmlNode xn in xnl)
                {

                    PhoneDetails phoneDetails = new PhoneDetails();
                    // GetMyPhoneDetails catches its own errors, so fields it could not read stay
                    // at their defaults instead of throwing here.
                    phoneDetails = GetMyPhoneDetails();

                    // The token and number come from the caller, while the SIM serial and device
                    // ID come from the phone itself.
                    xn["Token"].InnerText = token;
                    xn["MobileNo"].InnerText = mobileNo;
                    xn["SIMSerialNo"].InnerText = phoneDetails.SerialNo;
                    xn["IMEINo"].InnerText = phoneDetails.UniqueNumber_1;
                    
                    try
                    {
                        for (int i = 0; i < configdetails.Count; i++)
                        {
                            try
                            {
                                bool isDefined = System.Enum.IsDefined(typeof(EnumConfigDetails), System.Convert.ToInt32(configdetails[i].Key));
                                if (isDefined == true)
                                {
                                    // A key whose element was never created makes the indexer
                                    // return null; the assignment then throws and the inner catch
                                    // skips that key.
                                    xn[Convert.ToString((EnumConfigDetails)System.Convert.ToInt32(configdetails[i].Key))].InnerText = configdetails[i].Value;

                                }
                            }
                            catch { }
                        }
                    }
                    catch
                    {

                    }


                    _authenticationDetails.MobileNumber = mobileNo;
                    _authenticationDetails.Token = token;
                    _authenticationDetails.UniqueNumber = phoneDetails.UniqueNumber_1;
                    _authenticationDetails.SIMSerialNumber = phoneDetails.SerialNo;


                }
                // Saved once, after every AppDetails node has been updated.
                myxmldoc.Save(Path.Combine(folderPath, "OTTempfile.XML"));
                return _authenticationDetails;
            }
            return null;
        }


        /// <summary>
        /// Replaces only the Token element and leaves the other stored values as they are; does
        /// nothing when the file is absent. With no try here, load or save errors and a missing
        /// Token element reach the caller.
        /// </summary>
        public void UpdateToken(string token)
        {
            if (IsTempFileExist())
            {
                var folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                XmlDocument myxmldoc = new XmlDocument();
                myxmldoc.Load(Path.Combine(folderPath, "OTTempfile.XML"));

                XmlNodeList xnl = myxmldoc.SelectNodes("//AppDetails");


                foreach (XmlNode xn in xnl)
                {

                    PhoneDetails phoneDetails = new PhoneDetails();
                    xn["Token"].InnerText = token;

                }
                myxmldoc.Save(Path.Combine(folderPath, "OTTempfile.XML"));
            }
        }

        /// <summary>
        /// Finishes the current Forms activity and then kills this app's own process, so no code
        /// after this call runs.
        /// </summary>
        public void CloseApplication()
        {
            var activity = Xamarin.Forms.Forms.Context as Android.App.Activity;
            activity.Finish();
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }

        /// <summary>
        /// True only when the active network is available, in the Connected state, not in one of
        /// the poor states, and accepted by IsConnectionFast. Examples: connected Wi-Fi gives true,
        /// mobile on LTE gives true, and a connected Ethernet network gives false because
        /// IsConnectionFast accepts only Wi-Fi and mobile.
        /// </summary>
        public bool CheckDataStatus()
        {
            ConnectivityManager connectivityManager = Android.App.Application.Context.GetSystemService(Context.ConnectivityService) as ConnectivityManager;

            NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;

            var tMgr = (TelephonyManager)Android.App.Application.Context.GetSystemService(Context.TelephonyService);

            if (connectivityManager != null)
            {
                if (activeConnection != null)
                {
                    if (activeConnection != null && activeConnection.IsAvailable && activeConnection.GetDetailedState() == Android.Net.NetworkInfo.DetailedState.Connected)
                    {
                        if (!IsNetworkHasNoOrPoorConnectivity(activeConnection))
                        {
                            // The telephony subtype only matters when the connection type is
                            // mobile; for Wi-Fi it is ignored.
                            return IsConnectionFast(activeConnection.Type,tMgr.NetworkType);
                        }
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// IWifiManager: the active data connection as CheckDataStatus sees it.
        /// </summary>
        public BribeRia.Interfaces.State WifiNetConnectivity()
        {
            // Any link that CheckDataStatus rejects, including a connected link of an unaccepted
            // type, is reported as Disconnected.
            return CheckDataStatus() ? BribeRia.Interfaces.State.Connected : BribeRia.Interfaces.State.Disconnected;
        }

        /// <summary>
        /// True for five detailed states: VerifyingPoorLink, Disconnected, Suspended, Blocked and
        /// Failed; every other state, including Connecting and Connected, gives false.
        /// </summary>
        public bool IsNetworkHasNoOrPoorConnectivity(NetworkInfo info)
        {
            if (info.GetDetailedState() == Android.Net.NetworkInfo.DetailedState.VerifyingPoorLink ||
                info.GetDetailedState() == Android.Net.NetworkInfo.DetailedState.Disconnected ||
                info.GetDetailedState() == Android.Net.NetworkInfo.DetailedState.Suspended ||
                info.GetDetailedState() == Android.Net.NetworkInfo.DetailedState.Blocked ||
                info.GetDetailedState() == Android.Net.NetworkInfo.DetailedState.Failed)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reports whether the user has granted this app access to the notification policy, read
        /// from the system notification service.
        /// </summary>
        public bool IsNotificationPolicyAccessGranted()
        {
            NotificationManager notificationManager = Android.App.Application.Context.GetSystemService(Context.NotificationService) as NotificationManager;

            if (notificationManager.IsNotificationPolicyAccessGranted)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Despite the name, this returns the same boolean as CheckDataStatus, applying the same
        /// gate and the same IsConnectionFast test.
        /// </summary>
        public bool GetNetworkConnectionType()
        {
            ConnectivityManager connectivityManager = Android.App.Application.Context.GetSystemService(Context.ConnectivityService) as ConnectivityManager;
            NetworkInfo networkInfo = connectivityManager.ActiveNetworkInfo;
            TelephonyManager tMgr = (TelephonyManager)Android.App.Application.Context.GetSystemService(Context.TelephonyService);

            if(connectivityManager != null)
            {
                if (networkInfo != null)
                {
                    if (networkInfo != null && networkInfo.IsAvailable && networkInfo.GetDetailedState() == Android.Net.NetworkInfo.DetailedState.Connected)
                    {
                        if(!IsNetworkHasNoOrPoorConnectivity(networkInfo))
                        {
                            return IsConnectionFast(networkInfo.Type, tMgr.NetworkType);
                        }
                    }
                }
            }

            return false;

        }

        /// <summary>
        /// Returns "Enabled" or "Disabled" from the connectivity manager's background data setting.
        /// </summary>
        public string IsBackGroundDataEnabled()
        {
            string _isbBackgroundData = "NA";
            ConnectivityManager _connectivityManager = Android.App.Application.Context.GetSystemService(Context.ConnectivityService) as ConnectivityManager;

            bool _isEnabled = _connectivityManager.BackgroundDataSetting;

            if (_isEnabled)
            {
                _isbBackgroundData = "Enabled";
            }
            else
            {
                _isbBackgroundData = "Disabled";
            }

            return _isbBackgroundData;
        }

        /// <summary>
        /// Joins the operator name, or "NA" when that is empty, with the connection label using a
        /// hyphen. Examples: a mobile LTE link with an empty operator name gives "NA-LTE", and
        /// Wi-Fi gives the operator name followed by "-WIFI". When the gate fails it returns "NO
        /// NETWORK".
        /// </summary>
        public string GetNetworkConnectionName()
        {
            ConnectivityManager connectivityManager = Android.App.Application.Context.GetSystemService(Context.ConnectivityService) as ConnectivityManager;
            NetworkInfo networkInfo = connectivityManager.ActiveNetworkInfo;
            TelephonyManager tMgr = (TelephonyManager)Android.App.Application.Context.GetSystemService(Context.TelephonyService);

            if (connectivityManager != null)
            {
                if (networkInfo != null)
                {
                    if (networkInfo != null && networkInfo.IsAvailable && networkInfo.GetDetailedState() == Android.Net.NetworkInfo.DetailedState.Connected)
                    {
                        if (!IsNetworkHasNoOrPoorConnectivity(networkInfo))
                        {
                            return (!string.IsNullOrEmpty(tMgr.NetworkOperatorName) ? tMgr.NetworkOperatorName : "NA") + "-" + GetNetworkConnectionName(networkInfo.Type, tMgr.NetworkType);
                        }
                    }
                }
            }

            return "NO NETWORK";
        }

        /// <summary>
        /// These static helpers take a context and do not need an instance; this one returns the
        /// active network info, which may be null.
        /// </summary>
        public static NetworkInfo GetNetworkInfo(Android.Content.Context context)
        {
            ConnectivityManager cm = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
            return cm.ActiveNetworkInfo;
        }

        /// <summary>
        /// Unlike CheckDataStatus, this uses only IsConnected and skips the detailed-state and
        /// poor-link checks.
        /// </summary>
        public static bool IsConnectedFast(Android.Content.Context context)
        {
            NetworkInfo info = TelephonyManagerService.GetNetworkInfo(context);
            TelephonyManager mTelephonyManager = TelephonyManager.FromContext(context);
            return (info != null && info.IsConnected && TelephonyManagerService.IsConnectionFast(info.Type, mTelephonyManager.NetworkType));
        }

        public static bool IsConnected(Android.Content.Context context)
        {
            NetworkInfo info = TelephonyManagerService.GetNetworkInfo(context);
            return (info != null && info.IsConnected);
        }

        /// <summary>
        /// True only for a connected network whose type is Wi-Fi.
        /// </summary>
        public static bool IsConnectedWifi(Android.Content.Context context)
        {
            NetworkInfo info = TelephonyManagerService.GetNetworkInfo(context);
            return (info != null && info.IsConnected && info.Type == ConnectivityType.Wifi);
        }

        /// <summary>
        /// Wi-Fi always counts as fast. For mobile, every listed subtype returns true, including
        /// slow ones such as Iden and Unknown, so only subtypes missing from the list return false.
        /// Any other connectivity type, such as Ethernet or Bluetooth, returns false.
        /// </summary>
        public static bool IsConnectionFast(Android.Net.ConnectivityType type, Android.Telephony.NetworkType subType)
        {
            if (type == ConnectivityType.Wifi)
            {
                return true;
            }
            else if (type == ConnectivityType.Mobile)
            {
                switch (subType)
                {
                    case NetworkType.The1xrtt:
                        return true; // ~ 50-100 kbps
                    case NetworkType.Cdma:
                        return true; // ~ 14-64 kbps 
                    case NetworkType.Edge:
                        return true; // ~ 50-100 kbps
                    case NetworkType.Evdo0:
                        return true; // ~ 400-1000 kbps 
                    case NetworkType.EvdoA:
                        return true; // ~ 600-1400 kbps
                    case NetworkType.Gprs:
                        return true; // ~ 100 kbps
                    case NetworkType.Hsdpa:
                        return true; // ~ 2-14 Mbps
                    case NetworkType.Hspa:
                        return true; // ~ 700-1700 kbps 
                    case NetworkType.Hsupa:
                        return true; // ~ 1-23 Mbps 
                    case NetworkType.Umts:
                        return true; // ~ 400-7000 kbps
                    case NetworkType.EvdoB:
                        return true; // ~ 5 Mbps
                    case NetworkType.Lte:
                        return true; // ~ 10+ Mbps
                    case NetworkType.Ehrpd:
                        return true; // ~ 1-2 Mbps 
                    case NetworkType.Hspap:
                        return true; // ~ 10-20 Mbps 
                    case NetworkType.Iden:
                        return true; // ~25 kbps 
                    case NetworkType.Unknown:
                        return true;
                    default:
                        return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Wi-Fi is labelled "WIFI"; any other connectivity type is labelled from the telephony
        /// subtype alone, and subtypes not in the list give "UNKNOWN".
        /// </summary>
        private static string GetNetworkConnectionName(Android.Net.ConnectivityType type, Android.Telephony.NetworkType subType)
        {
            if (type == ConnectivityType.Wifi)
            {
                return "WIFI";
            }
            else
            {
                switch (subType)
                {
                    case NetworkType.The1xrtt:
                        return "1xRTT";
                    case NetworkType.Cdma:
                        return "CDMA";
                    case NetworkType.Edge:
                        return "EDGE";
                    case NetworkType.Evdo0:
                        return "EVDO_0";
                    case NetworkType.EvdoA:
                        return "EVDO_A";
                    case NetworkType.Gprs:
                        return "GPRS";
                    case NetworkType.Hsdpa:
                        return "HSDPA";
                    case NetworkType.Hspa:
                        return "HSPA";
                    case NetworkType.Hsupa:
                        return "HSUPA";
                    case NetworkType.Umts:
                        return "UMTS";
                    case NetworkType.EvdoB:
                        return "EVDO_B";
                    case NetworkType.Lte:
                        return "LTE";
                    case NetworkType.Ehrpd:
                        return "EHRPD";
                    case NetworkType.Hspap:
                        return "HSPAP";
                    case NetworkType.Iden:
                        return "IDEN";
                    case NetworkType.Unknown:
                        return "UNKNOWN";
                    default:
                        return "UNKNOWN";
                }
            }
        }

        /// <summary>
        /// Reports whether the GPS provider is switched on, not whether a location fix is
        /// available.
        /// </summary>
        public bool CheckGPSStatus()
        {
            LocationManager locationManager = Android.App.Application.Context.GetSystemService(Context.LocationService) as LocationManager;
            return locationManager.IsProviderEnabled(LocationManager.GpsProvider);
        }

        /// <summary>
        /// Identifiers pass through RemoveSlash, so empty values become "NA" and slashes are
        /// removed. A device with more than one SIM slot reads slot 0 through reflection, otherwise
        /// the default SIM calls are used. An exception, for example a SecurityException when the
        /// phone-state permission is missing, stops filling and returns what was set so far;
        /// DeviceModel and Multi_SIM are set last, so they keep their defaults in that case.
        /// </summary>
        public PhoneDetails GetMyPhoneDetails()
        {
            PhoneDetails _myPhoneDetails = new PhoneDetails();
            try
            {
                TelephonyManager mTelephonyMgr = Android.App.Application.Context.GetSystemService(Context.TelephonyService) as TelephonyManager;

                _myPhoneDetails.UniqueNumber_1 = RemoveSlash(mTelephonyMgr.DeviceId);

                if (mTelephonyMgr.PhoneCount > 1)
                {
                    _myPhoneDetails.SerialNo = RemoveSlash(GetDeviceSIMSerialBySlot(mTelephonyMgr, 0));
                    _myPhoneDetails.SIMState = GetSIMStateBySlot(mTelephonyMgr, 0) ? true : false;
                }
                else
                {
                    _myPhoneDetails.SerialNo = RemoveSlash(mTelephonyMgr.SimSerialNumber);
                    _myPhoneDetails.SIMState = mTelephonyMgr.SimState == SimState.Ready ? true : false;
                }
                _myPhoneDetails.DeviceModel = Android.OS.Build.Model;
                _myPhoneDetails.Multi_SIM = mTelephonyMgr.PhoneCount > 1 ? true : false;
            }
            catch (System.Exception)
            {

            }

            return _myPhoneDetails;
        }

        /// <summary>
        /// Looks up getSimSerialNumber(int) on the manager's runtime Java class and invokes it for
        /// the given slot; a null result or any exception falls back to the default SIM serial.
        /// </summary>
        private string GetDeviceSIMSerialBySlot(TelephonyManager mgr, int simSlotNum)
        {
            try
            {
                Class telephonyClass = Class.ForName(mgr.Class.Name);
                Method[] methods = telephonyClass.GetMethods();
                Class[] leadingTypes = new Class[1];
                leadingTypes[0] = Integer.Type;

                Method getSimSerialNumber = telephonyClass.GetMethod("getSimSerialNumber", leadingTypes);
                Java.Lang.Object[] invokeArgs = new Java.Lang.Object[1];
                // The int is converted implicitly to a Java object, matching the single int
                // parameter given in the lookup.
                invokeArgs[0] = simSlotNum;

                Java.Lang.Object objSIMSerial = getSimSerialNumber.Invoke(mgr, invokeArgs);
                return objSIMSerial == null ? mgr.SimSerialNumber : objSIMSerial.ToString();

            }
            catch (System.Exception)
            {
                return mgr.SimSerialNumber;
            }
        }

        /// <summary>
        /// Uses the same reflection path with getSimState(int) and returns true only when the
        /// result's string form is "5". A null result throws on ToString, and that or any other
        /// exception falls back to comparing the default SIM state with Ready.
        /// </summary>
        private bool GetSIMStateBySlot(TelephonyManager mgr, int simSlotNum)
        {
            try
            {
                Class telephonyClass = Class.ForName(mgr.Class.Name);
                Class[] leadingTypes = new Class[1];
                Method[] methods = telephonyClass.GetMethods();
                leadingTypes[0] = Integer.Type;

                Method getSimState = telephonyClass.GetMethod("getSimState", leadingTypes);
                Java.Lang.Object[] invokeArgs = new Java.Lang.Object[1];
                invokeArgs[0] = simSlotNum;

                Java.Lang.Object resultSim = getSimState.Invoke(mgr, invokeArgs);

                return resultSim.ToString() == "5";
            }
            catch (System.Exception)
            {
                return mgr.SimState == SimState.Ready;
            }
        }

        public string GetRAMSize()
        {
            try
            {
                var activityManager = Android.App.Application.Context.GetSystemService(Context.ActivityService) as ActivityManager;
                var memInfo = new ActivityManager.MemoryInfo();
                activityManager.GetMemoryInfo(memInfo);
                // Integer division by 1,048,576 (1024 × 1024) truncates to whole megabytes; for
                // example, 3,221,225,472 bytes gives "3072".
                var totalMB = memInfo.TotalMem / 1048576L;
                return totalMB.ToString();
            }
            catch (System.Exception ex)
            {
                // On failure the text starts with "Exception" instead of a number, so callers that
                // parse the result must handle that.
                return "Exception" + ex.Message;
            }
        }

        public string GetMobileABI()
        {
            try
            {
                // Takes the first entry of the supported ABI list; an empty list throws and yields
                // "NA".
                return Android.OS.Build.SupportedAbis[0];
            }
            catch
            {
                return "NA";
            }
        }

        public void OpenDateSettings()
        {
            try
            {
                 // Starts the system date settings screen from the Forms context; any failure is
                 // ignored.
                 Xamarin.Forms.Forms.Context.StartActivity(new Android.Content.Intent(Android.Provider.Settings.ActionDateSettings));
            
            }catch
            {
            }
        }

        public string GetAndroidVersion()
        {
            return Android.OS.Build.VERSION.Release;
        }

        /// <summary>
        /// Builds a multi-line report: the release string, then a codename in parentheses for API
        /// levels 14 through 25 only, then one "KEY : value" line per Build field. Example: release
        /// "6.0" at API 23 gives "6.0 (MARSHMALLOW)" followed by the BOARD line; levels outside
        /// that range get no parenthesised part.
        /// </summary>
        public string GetAndroidVersionSpecifications()
        {
            try
            {
                var platform = string.Empty;

                var version = Android.OS.Build.VERSION.Release;

                if (Android.OS.Build.VERSION.SdkInt == BuildVersionCodes.IceCreamSandwich)
                {
                    platform = "ICE_CREAM_SANDWICH";
                }
                else if (Android.OS.Build.VERSION.SdkInt == BuildVersionCodes.IceCreamSandwichMr1)
                {
                    platform = "ICE_CREAM_SANDWICH_MR1";
                }
                else if (Android.OS.Build.VERSION.SdkInt == BuildVersionCodes.JellyBean)
                {
                    platform = "JELLY_BEAN";
                }
                else if (Android.OS.Build.VERSION.SdkInt == BuildVersionCodes.JellyBeanMr1)
                {
                    platform = "JELLY_BEAN_MR1";
                }
                else if (Android.OS.Build.VERSION.SdkInt == BuildVersionCodes.JellyBeanMr2)
                {
                    platform = "JELLY_BEAN_MR2";
                }
                else if (Android.OS.Build.VERSION.SdkInt == BuildVersionCodes.Kitkat)
                {
                    platform = "KITKAT";
                }
                else if (Android.OS.Build.VERSION.SdkInt == BuildVersionCodes.KitkatWatch)
                {
                    platform = "KITKAT_WATCH";
                }
                else if (Android.OS.Build.VERSION.SdkInt == BuildVersionCodes.Lollipop)
                {
                    platform = "LOLLIPOP";
                }
                else if (Android.OS.Build.VERSION.SdkInt == BuildVersionCodes.LollipopMr1)
                {
                    platform = "LOLLYPOP_MR1";
                }
                else if (Android.OS.Build.VERSION.SdkInt == BuildVersionCodes.M)
                {
                    platform = "MARSHMALLOW";
                }
                else if (Android.OS.Build.VERSION.SdkInt == BuildVersionCodes.N)
                {
                    platform = "NOUGAT";
                }
                else if (Android.OS.Build.VERSION.SdkInt == BuildVersionCodes.NMr1)
                {
                    platform = "NOUGAT++";
                }
                else
                {
                    platform = "";
                }

                return version + (string.IsNullOrEmpty(platform) ? "" : " (" + platform + ")")
                    + "\nBOARD : " + Android.OS.Build.Board
                    + "\nBRAND : " + Android.OS.Build.Brand
                    + "\nCPU-ABI : " + Android.OS.Build.CpuAbi
                    + "\nDISPLAY : " + Android.OS.Build.Display
                    + "\nHARDWARE : " + Android.OS.Build.Hardware
                    + "\nHOST : " + Android.OS.Build.Host
                    + "\nID : " + Android.OS.Build.Id
                    + "\nMANUFACTURER : " + Android.OS.Build.Manufacturer
                    + "\nMODEL : " + Android.OS.Build.Model
                    + "\nPRODUCT : " + Android.OS.Build.Product
                    + "\nSERIAL : " + Android.OS.Build.Serial;
            }
            catch (System.Exception)
            {
                return "NA";
            }
        }

        /// <summary>
        /// Starts the Play services SMS Retriever. Both listeners do nothing, so success and
        /// failure are not acted on here; retrieved messages arrive as the SmsRetrievedAction
        /// broadcast that RegisterRetrieverSMS listens for.
        /// </summary>
        public void InitiateSMSRetrieverAPI()
        {
            try
            {
                var context = Android.App.Application.Context;
                SmsRetrieverClient client = SmsRetriever.GetClient(context);
                var task = client.StartSmsRetriever();
                task.AddOnSuccessListener(new SuccessListener());
                task.AddOnFailureListener(new FailureListener());
            }
            catch
            {
            }
        }

        public void RegisterRetrieverSMS(bool isRegister)
        {
            if (isRegister)
            {
                try
                {
                    // Passing SmsRetriever.SendPermission means only senders holding that
                    // permission can deliver this broadcast to the receiver.
                    Android.App.Application.Context.RegisterReceiver(BribeRia.Droid.Recievers.SMSBroadcastReceiver.Instance, new IntentFilter(SmsRetriever.SmsRetrievedAction), SmsRetriever.SendPermission, null);
                }
                catch
                {

                }
            }
            else
            {
                try
                {
                    // Always unregisters the shared instance, and errors such as the receiver not
                    // being registered are ignored, so repeated calls have no effect.
                    Android.App.Application.Context.UnregisterReceiver(BribeRia.Droid.Recievers.SMSBroadcastReceiver.Instance);
                }
                catch (System.Exception)
                {

                }

            }
        }

        /// <summary>
        /// Listens for the system SMS_RECEIVED broadcast through the shared receiver instance,
        /// without a sender permission filter; register and unregister errors are both ignored.
        /// </summary>
        public void RegisterSMS(bool isRegister)
        {
            if (isRegister)
            {
                try
                {
                    Android.App.Application.Context.RegisterReceiver(SMSReceiver.Instance, new IntentFilter("android.provider.Telephony.SMS_RECEIVED"));
                }
                catch
                {

                }
            }
            else
            {
                try
                {
                    Android.App.Application.Context.UnregisterReceiver(SMSReceiver.Instance);
                }
                catch
                {

                }

            }
        }

        /// <summary>
        /// Listens for location provider changes, such as GPS being turned on or off, through the
        /// shared GPS receiver instance.
        /// </summary>
        public void RegisterGPS(bool isRegister)
        {
            if (isRegister)
            {
                try
                {
                    Android.App.Application.Context.RegisterReceiver(GPSReceiver.Instance, new IntentFilter("android.location.PROVIDERS_CHANGED"));
                }
                catch
                {

                }
            }
            else
            {
                try
                {
                    Android.App.Application.Context.UnregisterReceiver(GPSReceiver.Instance);
                }
                catch
                {

                }

            }
        }

        /// <summary>
        /// Listens for the system connectivity change broadcast through the shared network receiver
        /// instance.
        /// </summary>
        public void RegisterGPRS(bool isRegister)
        {
            if (isRegister)
            {
                try
                {
                    Android.App.Application.Context.RegisterReceiver(NetworkReceiver.Instance, new IntentFilter("android.net.conn.CONNECTIVITY_CHANGE"));
                }
                catch
                {

                }
            }
            else
            {
                try
                {
                    Android.App.Application.Context.UnregisterReceiver(NetworkReceiver.Instance);
                }
                catch
                {

                }

            }
        }

        /// <summary>
        /// Registration and unregistration errors are ignored, so calling this twice with the same
        /// flag has no further visible effect.
        /// </summary>
        public void RegisterOnResumeReceiver(bool isRegister)
        {
            if (isRegister)
            {
                try
                {
                    // Uses the same receiver instance as RegisterOnSleepReceiver (screen off).
                    // Unregistering through either method removes it for both.
                    Android.App.Application.Context.RegisterReceiver(AppScreenReceiver.Instance, new IntentFilter("android.intent.action.SCREEN_ON"));
                }
                catch
                {

                }
            }
            else
            {
                try
                {
                    Android.App.Application.Context.UnregisterReceiver(AppScreenReceiver.Instance);
                }
                catch
                {

                }

            }
        }

        /// <summary>
        /// Registered with LocalBroadcastManager, so only in-process broadcasts sent through it
        /// with exactly this action string reach the receiver.
        /// </summary>
        public void RegisterGeofenceReceiver(bool isRegister)
        {
            if (isRegister)
            {
                try
                {
                    // The action string here must match the one used by whatever sends the
                    // geofence broadcast; nothing checks that they agree.
                    Android.Support.V4.Content.LocalBroadcastManager.GetInstance(Android.App.Application.Context).RegisterReceiver(GeofenceIntentReceiver.Instance, new IntentFilter("IntentGeofenceServiceAndReceiver"));
                }
                catch
                {

                }
            }
            else
            {
                try
                {
                    Android.Support.V4.Content.LocalBroadcastManager.GetInstance(Android.App.Application.Context).UnregisterReceiver(GeofenceIntentReceiver.Instance);
                }
                catch
                {

                }

            }
        }

        /// <summary>
        /// Like the geofence receiver, this listens only for in-process local broadcasts whose
        /// action equals this string.
        /// </summary>
        public void RegisterOverSpeedReceiver(bool isRegister)
        {
            if (isRegister)
            {
                try
                {
                    Android.Support.V4.Content.LocalBroadcastManager.GetInstance(Android.App.Application.Context).RegisterReceiver(OverSpeedIntentReceiver.Instance, new IntentFilter("IntentOverSpeedServiceAndReceiver"));
                }
                catch
                {

                }
            }
            else
            {
                try
                {
                    Android.Support.V4.Content.LocalBroadcastManager.GetInstance(Android.App.Application.Context).UnregisterReceiver(OverSpeedIntentReceiver.Instance);

                }
                catch
                {

                }

            }
        }

        /// <summary>
        /// Registers the screen-off filter on the same receiver instance that
        /// RegisterOnResumeReceiver uses for screen-on.
        /// </summary>
        public void RegisterOnSleepReceiver(bool isRegister)
        {
            if (isRegister)
            {
                try
                {
                    Android.App.Application.Context.RegisterReceiver(AppScreenReceiver.Instance, new IntentFilter("android.intent.action.SCREEN_OFF"));
                }
                catch
                {

                }
            }
            else
            {
                try
                {
                    Android.App.Application.Context.UnregisterReceiver(AppScreenReceiver.Instance);
                }
                catch
                {

                }

            }
        }

        /// <summary>
        /// Null or empty input gives "NA"; otherwise every slash is removed, so "12/34/56" becomes
        /// "123456".
        /// </summary>
        private string RemoveSlash(string field)
        {
            if (string.IsNullOrEmpty(field))
                return "NA";
            if (field.Contains("/"))
                return field.Replace("/", "");
            return field;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be handed to the Java task API; the result is
        /// ignored.
        /// </summary>
        private class SuccessListener : Java.Lang.Object, IOnSuccessListener
        {
            public void OnSuccess(Java.Lang.Object result)
            {
                try
                {
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// The exception is ignored, so a failure to start the retriever goes unreported.
        /// </summary>
        private class FailureListener : Java.Lang.Object, IOnFailureListener
        {
            public void OnFailure(Java.Lang.Exception ex)
            {
                try
                {
                }
                catch
                {

                }
            }
        }

        public static int REQUEST_LOCATION = 199;




    }



}

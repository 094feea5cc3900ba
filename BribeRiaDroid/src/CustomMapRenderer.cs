/*
 * Draws a CustomMap's numbered pins, a facility pin, range circles and a route line onto a Google
 * map, then keeps a "you are here" marker in view from location messages. OnElementChanged copies
 * the pins, the route and the requested size from the Forms element and asks for the native map.
 * OnMapReady stores that map, calls DrawPins and hooks up marker taps. DrawPins subscribes to
 * LocationReceiver messages, and OnElementChanged and Dispose remove that subscription. When the
 * "you are here" marker is tapped, its title is replaced by a geocoded address, and any tap
 * toggles the tapped marker's info window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.Runtime;
using Java.Util;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;
using BribeRia.Droid;
using ConfigurationHelper = BribeRia.ConfigurationClass.ConfigurationHelper;
using BribeRia.ModelClasses;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using System.ComponentModel;
using Android.Support.V4.App;
using Geocoder = Xamarin.Forms.Maps.Geocoder;
using BribeRia.HelperClasses;
using System.Threading.Tasks;
using BribeRia.Interfaces;
using Java.Lang;

[assembly: ExportRenderer(typeof(CustomMap), typeof(BribeRia.Droid.CustomMapRenderer))]
namespace BribeRia.Droid
{
    public class CustomMapRenderer : MapRenderer, IOnMapReadyCallback
    {
        /// <summary>
        /// Native map handed over in OnMapReady. Once it is set, later OnMapReady calls do nothing,
        /// so pins are not drawn twice and the click handler is not attached twice.
        /// </summary>
        GoogleMap map;

        /// <summary>
        /// DrawPins loops over these lists without a null check. A null list throws inside its try,
        /// which sends control to the facility-zoom fallback in its catch block.
        /// </summary>
        List<Position> routeCoordinates;
        List<CustomPin> customPins;
        CustomPin facilityPin;

        Position mapCentre;

        /// <summary>
        /// DrawPins sets this in its finally block. While it is false, OnElementPropertyChanged may
        /// call DrawPins on a VisibleRegion change.
        /// </summary>
        bool isDrawn;
        /// <summary>
        /// Requested width and height of the Forms map, truncated to int. DrawPins uses them for
        /// the camera frame and the 12% padding.
        /// </summary>
        int mapWidth, mapHeight;

        /// <summary>
        /// Only the first map delivered is used. It is stored, drawn and wired to OnPinClicked, and
        /// any later calls are ignored.
        /// </summary>
        public void OnMapReady(GoogleMap googleMap)
        {
            if (map == null)
            {
                map = googleMap;
                DrawPins();
                map.MarkerClick += OnPinClicked;
            }
        }
        /// <summary>
        /// Clears the map and adds, in order: a marker and circle for each custom pin, the facility
        /// marker and circle, and the route polyline. It then moves the camera. Every marker
        /// position goes into one bounds builder, so the camera can frame all of them at once.
        /// </summary>
        void DrawPins()
        {
            try
            {
                map.Clear();
                MarkerOptions markerDriver;
                Circle circle;
                // One CircleOptions object serves every circle. Centre, radius and colours are set
                // again before each AddCircle call.
                CircleOptions circleOptions = new CircleOptions();

                LatLngBounds.Builder builder = new LatLngBounds.Builder();
                foreach (CustomPin driver in customPins)
                {
                    markerDriver = new MarkerOptions();
                    markerDriver.SetPosition(new LatLng(driver.Pin.Position.Latitude, driver.Pin.Position.Longitude));
                    builder.Include(new LatLng(driver.Pin.Position.Latitude, driver.Pin.Position.Longitude));
                    markerDriver.SetTitle("#" + driver.Id);
                    markerDriver.SetTitle(driver.Pin.Label);
                    markerDriver.SetSnippet(driver.Pin.Address);
                    markerDriver.SetIcon(BitmapDescriptorFactory.FromResource(GetIconResource(driver.Id)));
                    map.AddMarker(markerDriver);

                    circleOptions.InvokeCenter(new LatLng(driver.Pin.Position.Latitude, driver.Pin.Position.Longitude));
                    // Circle radii are in metres, so the result of GetDistanceRadius() is scaled
                    // by 1000; for example, 3 gives a 3000-metre circle.
                    circleOptions.InvokeRadius(CommonUtility.GetDistanceRadius() * 1000);
                    circleOptions.InvokeStrokeWidth(4f);
                    circleOptions.InvokeStrokeColor(Android.Graphics.Color.ParseColor("#e6d9534f"));
                    // An alpha of 34 out of 255 makes the fill about 13% opaque, so the map shows
                    // through.
                    circleOptions.InvokeFillColor(Android.Graphics.Color.Argb(34, 209, 72, 54));
                    circle = map.AddCircle(circleOptions);
                }

                markerDriver = new MarkerOptions();
                markerDriver.SetPosition(new LatLng(facilityPin.Pin.Position.Latitude, facilityPin.Pin.Position.Longitude));
                builder.Include(new LatLng(facilityPin.Pin.Position.Latitude, facilityPin.Pin.Position.Longitude));
                markerDriver.SetTitle(facilityPin.Pin.Label);
                markerDriver.SetSnippet(facilityPin.Pin.Address);
                markerDriver.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.facility));
                map.AddMarker(markerDriver);

                circleOptions.InvokeCenter(new LatLng(facilityPin.Pin.Position.Latitude, facilityPin.Pin.Position.Longitude));
                // The facility radius depends on the page the pin comes from. RIDEREQUEST and
                // TRIPDETAILS use StartRadiusRange and PROGRESSPAGE uses EndRadiusRange, both
                // passed as they are without the ×1000. Any other page gets the same scaled radius
                // as the custom pins.
                if (facilityPin.pageName == "RIDEREQUEST" || facilityPin.pageName == "TRIPDETAILS")
                {
                    circleOptions.InvokeRadius(BribeRia.ConfigurationClass.ConfigurationHelper.StartRadiusRange);
                }
                else if (facilityPin.pageName == "PROGRESSPAGE")
                {
                    circleOptions.InvokeRadius(BribeRia.ConfigurationClass.ConfigurationHelper.EndRadiusRange);
                }
                else
                {
                    circleOptions.InvokeRadius(CommonUtility.GetDistanceRadius() * 1000);
                }
                circleOptions.InvokeStrokeWidth(4f);
                circleOptions.InvokeStrokeColor(Android.Graphics.Color.ParseColor("#e6d9534f"));
                circleOptions.InvokeFillColor(Android.Graphics.Color.Argb(34, 209, 72, 54));
                circle = map.AddCircle(circleOptions);

                var polylineOptions = new PolylineOptions();
                // ARGB integer: alpha 0x66 (102 of 255, about 40% opaque) over pure red.
                polylineOptions.InvokeColor(0x66FF0000);

                // Route points are joined in list order into one polyline. An empty list still
                // adds a polyline, but it has no points.
                foreach (var position in routeCoordinates)
                {
                    polylineOptions.Add(new LatLng(position.Latitude, position.Longitude));
                }
                var polyline = map.AddPolyline(polylineOptions);
                // With an empty route, the camera only zooms to the facility at level 10.
                // Otherwise it frames every pin and the facility. A null route never reaches this
                // check, because the loop above has already thrown.
                if (routeCoordinates != null && routeCoordinates.Count == 0)
                {
                    CameraUpdate cameraUpdate = CameraUpdateFactory.NewLatLngZoom(new LatLng(facilityPin.Pin.Position.Latitude, facilityPin.Pin.Position.Longitude), 10);
                    map.AnimateCamera(cameraUpdate);
                }
                else
                {
                    LatLngBounds bounds = builder.Build();
                    int padding = (int)(mapWidth * 0.12); // offset from edges of the map, 12% of its width
                    // The explicit width and height are scaled by MapZoom_Value. For example, a
                    // 400-pixel-wide map with a value of 0.8 gives a 320-pixel frame and 48 pixels
                    // of padding.
                    CameraUpdate cu = CameraUpdateFactory.NewLatLngBounds(bounds, Convert.ToInt32(mapWidth * ConfigurationHelper.MapZoom_Value), Convert.ToInt32((mapHeight * ConfigurationHelper.MapZoom_Value)), padding);
                    map.AnimateCamera(cu);
                }

                // Captured by the handler below, so each new fix removes the previous location
                // marker before adding its own.
                Marker marker = null;

                // The subscription is keyed to this renderer. Each fix is added to the same bounds
                // builder, so the camera frames the pins plus every location received so far, not
                // only the latest one.
                MessagingCenter.Subscribe<ICommonReceiver, Android.Locations.Location>(this, "LocationReceiver", (s, args) => 
                {
                    try
                    {
                        // A latitude or longitude of exactly 0 counts as no fix and is ignored.
                        if (args != null && args.Latitude != 0 && args.Longitude != 0)
                        {
                            if (marker != null)
                            {
                                marker.Remove();
                            }

                            builder.Include(new LatLng(args.Latitude, args.Longitude));

                            // OnPinClicked compares the marker title against this exact lowercase
                            // text to decide whether to look up an address.
                            var markerOptions = new MarkerOptions()
                                .SetPosition(new LatLng(args.Latitude, args.Longitude))
                                .SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.locationfinal))
                                .SetTitle("you are here");

                            marker = map.AddMarker(markerOptions);

                            LatLngBounds bounds = builder.Build();
                            int padding = (int)(mapWidth * 0.12); // offset from edges of the map, 12% of its width
                            CameraUpdate cu = CameraUpdateFactory.NewLatLngBounds(bounds, Convert.ToInt32(mapWidth * ConfigurationHelper.MapZoom_Value), Convert.ToInt32((mapHeight * ConfigurationHelper.MapZoom_Value)), padding);
                            map.AnimateCamera(cu);
                        }
                    }
                    catch
                    {
                        // If anything in this update throws, the handler only re-enables the
                        // built-in my-location layer.
                        map.MyLocationEnabled = true;
                    }
                });
            }
            catch (System.Exception error)
            {
                // When drawing fails, the error message is shown and the camera falls back to
                // zooming on the facility at level 10. If facilityPin is null, this fallback
                // throws to the caller after the finally block runs.
                DependencyServicesHelper.ShowMessage(error.Message);
                CameraUpdate cameraUpdate = CameraUpdateFactory.NewLatLngZoom(new LatLng(facilityPin.Pin.Position.Latitude, facilityPin.Pin.Position.Longitude), 10);
                map.AnimateCamera(cameraUpdate);
            }
            finally
            {
                // Runs whether or not drawing failed. After any DrawPins call isDrawn is true, so
                // OnElementPropertyChanged stops redrawing.
                map.MyLocationEnabled = true;
                map.UiSettings.ZoomControlsEnabled = false;
                map.UiSettings.MapToolbarEnabled = false;

                isDrawn = true;
            }
        }


        /// <summary>
        /// The geocode is awaited before the info window is toggled, so the location marker shows
        /// its address on the first tap. Because the title then changes, later taps on that same
        /// marker only toggle the window. Errors are shown as messages, and the toggle in finally
        /// still runs.
        /// </summary>
        async void OnPinClicked(object sender, GoogleMap.MarkerClickEventArgs e)
        {
            try
            {
                if (e.Marker.Title == "you are here")
                {
                    e.Marker.Title = await GetAddresses(e.Marker.Position.Latitude, e.Marker.Position.Longitude);
                }
            }
            catch (System.Exception ex)
            {
                DependencyServicesHelper.ShowMessage(ex.Message);
            }
            finally
            {
                if (e.Marker.IsInfoWindowShown)
                {
                    e.Marker.HideInfoWindow();
                }
                else
                {
                    e.Marker.ShowInfoWindow();
                }
            }
        }

        /// <summary>
        /// Returns the first address the Forms geocoder reports. On an exception it shows the
        /// message and returns "You are here" with a capital Y. That title no longer matches the
        /// lowercase check in OnPinClicked, so the lookup is not repeated for that marker.
        /// </summary>
        async Task<string> GetAddresses(double lat, double lng)
        {
            string currentaddress = string.Empty;
            try
            {
                var gecoder = new Geocoder();
                Xamarin.Forms.Maps.Position position = new Xamarin.Forms.Maps.Position(lat, lng);
                var possibleAddresses = await gecoder.GetAddressesForPositionAsync(position);
                // The loop takes the first address and stops. With no results, currentaddress
                // stays empty and an empty title is returned.
                foreach (var address in possibleAddresses)
                {
                    currentaddress = address;
                    break;
                }
                return currentaddress;
            }
            catch (System.Exception ex)
            {
                DependencyServicesHelper.ShowMessage(ex.Message);
            }
            return "You are here";
        }


        /// <summary>
        /// Drops the old element's location subscription before taking the new element's data.
        /// Setup then continues in OnMapReady once the native map arrives.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Maps.Map> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                MessagingCenter.Unsubscribe<ICommonReceiver, Android.Locations.Location>(this, "LocationReceiver");
            }

            if (e.NewElement != null)
            {
                // The export attribute registers this renderer for CustomMap, so the new element
                // is a CustomMap.
                var formsMap = (CustomMap)e.NewElement;

                routeCoordinates = formsMap.RouteCoordinates;
                customPins = formsMap.CustomPins;
                facilityPin = formsMap.FacilityPin;

                mapCentre = formsMap.MapCentre;
                // Requested sizes are stored, not laid-out sizes. They feed the camera frame and
                // the padding in DrawPins.
                mapWidth = (int)formsMap.WidthRequest;
                mapHeight = (int)formsMap.HeightRequest;

                // GetMapAsync calls OnMapReady on this renderer once the native map is ready.
                Control.GetMapAsync(this);
            }
        }

        /// <summary>
        /// A disposed renderer (its page closed) stops following the location messages.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                MessagingCenter.Unsubscribe<ICommonReceiver, Android.Locations.Location>(this, "LocationReceiver");
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Redraws only on VisibleRegion changes, and only while a map exists but nothing has been
        /// drawn. Every other property change goes to the base renderer alone.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (map != null && !isDrawn)
            {
                if (e.PropertyName == "VisibleRegion")
                {
                    DrawPins();
                }
            }
        }

        /// <summary>
        /// Maps pin ids 1 to 50 to numbered drawables and 99 to the driver icon. Every other id,
        /// including 0 and negative values, maps to oatOne. For example, id 7 gives
        /// Resource.Drawable.seven and id 51 gives oatOne.
        /// </summary>
        private int GetIconResource(int id)
        {
            switch (id)
            {
                case 1:
                    return Resource.Drawable.one;
                case 2:
                    return Resource.Drawable.two;
                case 3:
                    return Resource.Drawable.three;
                case 4:
                    return Resource.Drawable.four;
                case 5:
                    return Resource.Drawable.five;
                case 6:
                    return Resource.Drawable.six;
                case 7:
                    return Resource.Drawable.seven;
                case 8:
                    return Resource.Drawable.eight;
                case 9:
                    return Resource.Drawable.nine;
                case 10:
                    return Resource.Drawable.ten;
                case 11:
                    return Resource.Drawable.eleven;
                case 12:
                    return Resource.Drawable.twelve;
                case 13:
                    return Resource.Drawable.thirteen;
                case 14:
                    return Resource.Drawable.fourteen;
                case 15:
                    return Resource.Drawable.fifteen;
                case 16:
                    return Resource.Drawable.sixteen;
                case 17:
                    return Resource.Drawable.seventeen;
                case 18:
                    return Resource.Drawable.eighteen;
                case 19:
                    return Resource.Drawable.nineteen;
                case 20:
                    return Resource.Drawable.twenty;
                case 21:
                    return Resource.Drawable.twentyone;
                case 22:
                    return Resource.Drawable.twentytwo;
                case 23:
                    return Resource.Drawable.twentythree;
                case 24:
                    return Resource.Drawable.twentyfour;
                case 25:
                    return Resource.Drawable.twentyfive;
                case 26:
                    return Resource.Drawable.twentysix;
                case 27:
                    return Resource.Drawable.twentyseven;
                case 28:
                    return Resource.Drawable.twentyeight;
                case 29:
                    return Resource.Drawable.twentynine;
                case 30:
                    return Resource.Drawable.thirty;
                case 31:
                    return Resource.Drawable.thirtyone;
                case 32:
                    return Resource.Drawable.thirtytwo;
                case 33:
                    return Resource.Drawable.thirtythree;
                case 34:
                    return Resource.Drawable.thirtyfour;
                case 35:
                    return Resource.Drawable.thirtyfive;
                case 36:
                    return Resource.Drawable.thirtysix;
                case 37:
                    return Resource.Drawable.thirtyseven;
                case 38:
                    return Resource.Drawable.thirtyeight;
                case 39:
                    return Resource.Drawable.thirtynine;
                case 40:
                    return Resource.Drawable.fourty;
                case 41:
                    return Resource.Drawable.fourtyone;
                case 42:
                    return Resource.Drawable.fourtytwo;
                case 43:
                    return Resource.Drawable.fourtythree;
                case 44:
                    return Resource.Drawable.fourtyfour;
                case 45:
                    return Resource.Drawable.fourtyfive;
                case 46:
                    return Resource.Drawable.fourtysix;
                case 47:
                    return Resource.Drawable.fourtyseven;
                case 48:
                    return Resource.Drawable.fourtyeight;
                case 49:
                    return Resource.Drawable.fourtynine;
                case 50:
                    return Resource.Drawable.fifty;
                case 99:
                    return Resource.Drawable.drivericon;
                default:
                    return Resource.Drawable.oatOne;
            }
        }

        private void InvokeOnMapReadyBaseClassHack(GoogleMap googleMap)
        {
            // Since we're overriding the `OnMapReady()` and do not
            // wish to invoke the native code, this method will find
            // and invoke the native implementation of that method.

            MethodInfo methodInfo = null;
            var baseType = typeof(MapRenderer);
            foreach (var method in baseType.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (method.IsFinal && method.IsPrivate)
                {
                    // Sometimes the method name will be fully qualified 
                    // with the interface name if the class has a native 
                    // dependency on it like so -
                    // 
                    // "Xamarin.Forms.Maps.Android.IOnMapReadyCallback.OnMapReady"
                    // instead of just 
                    // "OnMapReady"

                    if (string.Equals(method.Name, "OnMapReady", StringComparison.Ordinal))
                    {
                        methodInfo = method;
                        break;
                    }

                    if (method.Name.EndsWith(".OnMapReady", StringComparison.Ordinal))
                    {
                        methodInfo = method;
                        break;
                    }
                }
            }
            if (methodInfo != null)
            {
                methodInfo.Invoke(this, new object[] { googleMap });
            }
        }
    }
}

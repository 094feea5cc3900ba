// Stand-in for Google Maps for Android (Xamarin.GooglePlayServices.Maps): a map that keeps the
// markers, circles, lines and camera it is given and draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.StandIn;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback { void OnMapReady(GoogleMap googleMap); }

    public class MapView : Views.View
    {
        GoogleMap _map;
        public MapView(Context context) : base(context) { }
        public void GetMapAsync(IOnMapReadyCallback callback) => Phone.Post(() => callback.OnMapReady(_map ?? (_map = new GoogleMap())));
    }

    public class UiSettings : Java.Lang.Object
    {
        public bool ZoomControlsEnabled { get; set; } = true;
        public bool MapToolbarEnabled { get; set; } = true;
    }

    public class CameraUpdate : Java.Lang.Object
    {
        internal LatLng Target;
        internal LatLngBounds Bounds;
        internal float Zoom;
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate { Target = latLng, Zoom = zoom };
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int width, int height, int padding)
        {
            if (width <= 0 || height <= 0) throw new Java.Lang.IllegalArgumentException("Map size can't be 0");
            // Padding is ignored and Zoom stays 0 here; Google Maps computes the zoom that fits
            // the bounds inside width by height, less the padding.
            return new CameraUpdate { Bounds = bounds, Target = bounds.Center };
        }
    }

    public class GoogleMap : Java.Lang.Object
    {
        public List<Marker> Markers { get; } = new List<Marker>();
        public List<Circle> Circles { get; } = new List<Circle>();
        public List<Polyline> Polylines { get; } = new List<Polyline>();
        public CameraUpdate Camera { get; private set; }
        public bool MyLocationEnabled { get; set; }
        public UiSettings UiSettings { get; } = new UiSettings();
        public event EventHandler<MarkerClickEventArgs> MarkerClick;

        public void Clear() { Markers.Clear(); Circles.Clear(); Polylines.Clear(); }
        public Marker AddMarker(MarkerOptions options) { var m = new Marker(this, options); Markers.Add(m); return m; }
        public Circle AddCircle(CircleOptions options) { var c = new Circle { Center = options.Center, Radius = options.Radius }; Circles.Add(c); return c; }
        public Polyline AddPolyline(PolylineOptions options) { var p = new Polyline { Points = options.Points.ToList() }; Polylines.Add(p); return p; }
        public void AnimateCamera(CameraUpdate update) => Camera = update;

        /// <summary>A tap on a marker.</summary>
        public void ClickMarker(Marker marker) => MarkerClick?.Invoke(this, new MarkerClickEventArgs(marker));

        public class MarkerClickEventArgs : EventArgs
        {
            public MarkerClickEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
            /// <summary>
            /// Setting Handled has no effect in this stub; in Google Maps an unhandled click
            /// centres the camera on the marker and opens its info window.
            /// </summary>
            public bool Handled { get; set; }
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class LatLngBounds : Java.Lang.Object
    {
        LatLngBounds(LatLng southwest, LatLng northeast) { Southwest = southwest; Northeast = northeast; }
        public LatLng Southwest { get; }
        public LatLng Northeast { get; }
        public LatLng Center => new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);

        public class Builder : Java.Lang.Object
        {
            readonly List<LatLng> _points = new List<LatLng>();
            public Builder Include(LatLng point) { _points.Add(point); return this; }
            public LatLngBounds Build()
            {
                if (_points.Count == 0) throw new Java.Lang.IllegalArgumentException("no included points");
                // Here a plain min and max is taken: points at longitudes 179 and -179 give a box
                // 358 degrees wide. Google Maps picks the 2-degree span across the antimeridian.
                return new LatLngBounds(new LatLng(_points.Min(p => p.Latitude), _points.Min(p => p.Longitude)),
                                        new LatLng(_points.Max(p => p.Latitude), _points.Max(p => p.Longitude)));
            }
        }
    }

    public class BitmapDescriptor : Java.Lang.Object
    {
        internal int ResourceId;
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor { ResourceId = resourceId };
    }

    public class MarkerOptions : Java.Lang.Object
    {
        internal LatLng Position; internal string Title, Snippet; internal BitmapDescriptor Icon;
        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { Snippet = snippet; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
    }

    public class Marker : Java.Lang.Object
    {
        readonly Maps.GoogleMap _map;
        internal Marker(Maps.GoogleMap map, MarkerOptions o) { _map = map; Position = o.Position; Title = o.Title; Snippet = o.Snippet; }
        public LatLng Position { get; }
        public string Title { get; set; }
        public string Snippet { get; set; }
        public bool IsInfoWindowShown { get; private set; }
        public void ShowInfoWindow() => IsInfoWindowShown = true;
        public void HideInfoWindow() => IsInfoWindowShown = false;
        public void Remove() => _map.Markers.Remove(this);
    }

    public class CircleOptions : Java.Lang.Object
    {
        internal LatLng Center; internal double Radius;
        public CircleOptions InvokeCenter(LatLng center) { Center = center; return this; }
        public CircleOptions InvokeRadius(double radius) { Radius = radius; return this; }
        /// <summary>
        /// Stroke and fill settings are dropped here; Google Maps draws the circle with them.
        /// </summary>
        public CircleOptions InvokeStrokeWidth(float width) => this;
        public CircleOptions InvokeStrokeColor(int color) => this;
        public CircleOptions InvokeFillColor(int color) => this;
    }

    public class Circle : Java.Lang.Object
    {
        public LatLng Center { get; internal set; }
        public double Radius { get; internal set; }
    }

    public class PolylineOptions : Java.Lang.Object
    {
        internal readonly List<LatLng> Points = new List<LatLng>();
        public PolylineOptions InvokeColor(int color) => this;
        public PolylineOptions Add(LatLng point) { Points.Add(point); return this; }
    }

    public class Polyline : Java.Lang.Object
    {
        public List<LatLng> Points { get; internal set; }
    }
}

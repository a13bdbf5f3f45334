// Stands in for Google Play services Maps and the Places binding (Android is not on this machine): no map is shown and no place is picked.
using System.Collections.Generic;
using Android.Content;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback : Android.Runtime.IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class GoogleMap : Java.Lang.Object
    {
        public UiSettings UiSettings { get; } = new UiSettings();

        public void MoveCamera(CameraUpdate update)
        {
        }

        public Model.Marker AddMarker(Model.MarkerOptions options) => new Model.Marker();
    }

    public class UiSettings : Java.Lang.Object
    {
        public bool ZoomControlsEnabled { get; set; }
        public bool MapToolbarEnabled { get; set; }
    }

    public class CameraUpdate : Java.Lang.Object
    {
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLngZoom(Model.LatLng latLng, float zoom) => new CameraUpdate();
    }

    /// <summary>Never calls back: there is no map.</summary>
    public class MapFragment : Java.Lang.Object
    {
        public Android.Views.View View { get; } = new Android.Views.View(Android.App.Application.Context);

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            (Latitude, Longitude) = (latitude, longitude);
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class Marker : Java.Lang.Object
    {
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public MarkerOptions SetTitle(string title) => this;

        public MarkerOptions SetPosition(LatLng latlng) => this;

        public MarkerOptions SetSnippet(string snippet) => this;
    }
}

namespace Google.Places
{
    using Android.Gms.Maps.Model;

    public interface IPlacesClient : Android.Runtime.IJavaObject
    {
    }

    public static class PlacesApi
    {
        public static bool IsInitialized { get; private set; }

        public static void Initialize(Context context, string apiKey) => IsInitialized = true;

        /// <summary>
        /// Returns null; the real CreateClient gives a client, and it throws if Places was not
        /// initialized.
        /// </summary>
        public static IPlacesClient CreateClient(Context context) => null;
    }

    public class Place : Java.Lang.Object
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public LatLng LatLng { get; set; }

        public class Field : Java.Lang.Object
        {
            public static readonly Field Id = new Field();
            public static readonly Field LatLng = new Field();
            public static readonly Field Name = new Field();
            public static readonly Field Address = new Field();
        }
    }
}

namespace Google.Places.Autocomplete
{
    public enum AutocompleteActivityMode
    {
        Overlay = 1,
    }

    public static class Autocomplete
    {
        /// <summary>
        /// Returns null for any intent; the real call reads the chosen place from the result
        /// intent.
        /// </summary>
        public static Google.Places.Place GetPlaceFromIntent(Intent intent) => null;

        public class IntentBuilder : Java.Lang.Object
        {
            public IntentBuilder(AutocompleteActivityMode mode, IList<Google.Places.Place.Field> placeFields)
            {
            }

            /// <summary>
            /// Gives an empty Intent that names no activity, unlike the real one, which opens the
            /// Places autocomplete screen.
            /// </summary>
            public Intent Build(Context context) => new Intent();
        }
    }
}

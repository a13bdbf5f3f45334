/*
 * Shows one event with a map of its location, attendance buttons and a notes list. OnCreate sets
 * up the map, paints the buttons and registers SetAttendanceButtonColours as the view model's
 * AttendanceUpdatedAction, so any attendance change repaints them. It also sets a minimum height
 * on the notes list.
 */
using Android.App; using Android.OS; using Android.Widget; using Renvevik.App.Core.ViewModels; using System.Collections.Generic; using Android.Gms.Maps; using Android.Gms.Maps.Model; using Android.Graphics; using Android.Views; using MvvmCross.DroidX.RecyclerView; using static Android.Gms.Maps.GoogleMap;

namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "EventView")]
    public class EventView : BaseView<EventViewModel>, IOnMapReadyCallback
    {
        private GoogleMap map;
        private MvxRecyclerView RecyclerViewNotes;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.EventView);

            SetUpMap();
            SetAttendanceButtonColours();
            // Colours are set once here, then again every time the view model invokes this action.
            ViewModel.AttendanceUpdatedAction = SetAttendanceButtonColours;
            RecyclerViewNotes = FindViewById<MvxRecyclerView>(Resource.Id.recyclerViewNotes);
            var txtToDo = FindViewById<StyledTextView>(Resource.Id.txtToDo);
            // Measure(0, 0) passes unspecified specs, so the text view reports its natural height
            // before layout; the notes list is kept at least that tall plus vertical padding.
            txtToDo.Measure(0, 0);
            var minHeight = txtToDo.MeasuredHeight + txtToDo.PaddingTop + txtToDo.PaddingBottom;
            RecyclerViewNotes.SetMinimumHeight(minHeight);
        }

        private void SetAttendanceButtonColours()
        {
            var imgGoing = FindViewById<ImageView>(Resource.Id.btnGoing);
            var imgNotGoing = FindViewById<ImageView>(Resource.Id.btnNotGoing);
            // The chosen button is left uncoloured and raised to elevation 12, while the other is
            // tinted grey and flattened.
            if (ViewModel.Going)
            {
                imgGoing.ClearColorFilter();
                Utility.SetElevation(imgGoing, 12);
                imgNotGoing.SetColorFilter(Color.Gray, PorterDuff.Mode.Multiply);
                Utility.SetElevation(imgNotGoing, 0);
            }
            else if (ViewModel.NotGoing)
            {
                imgNotGoing.ClearColorFilter();
                Utility.SetElevation(imgNotGoing, 12);
                imgGoing.SetColorFilter(Color.Gray, PorterDuff.Mode.Multiply);
                Utility.SetElevation(imgGoing, 0);
            }
            else
            {
                // reset
                imgGoing.SetColorFilter(Color.Gray, PorterDuff.Mode.Multiply);
                imgNotGoing.SetColorFilter(Color.Gray, PorterDuff.Mode.Multiply);
                Utility.SetElevation(imgGoing, 0);
                Utility.SetElevation(imgNotGoing, 0);
            }
        }

        private void SetUpMap()
        {
            if (map == null)
            {
                var mapFragment = FragmentManager.FindFragmentById<MapFragment>(Resource.Id.map);
                // The map is requested only when both coordinates exist, which is why OnMapReady
                // can read .Value safely; without them the map fragment is hidden.
                if (ViewModel.Latitude.HasValue && ViewModel.Longitude.HasValue)
                {
                    mapFragment.GetMapAsync(this);
                }
                else
                    mapFragment.View.Visibility = ViewStates.Gone;
            }
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            map = googleMap;

            var point = new LatLng(ViewModel.Latitude.Value, ViewModel.Longitude.Value);
            // Centres the map on the event at zoom level 12 and adds a marker titled with the
            // location and annotated with the address.
            map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(point, 12));

            var markerOptions = new MarkerOptions().SetTitle(ViewModel.Location).SetPosition(point).SetSnippet(ViewModel.Address);
            map.AddMarker(markerOptions);

            map.UiSettings.ZoomControlsEnabled = true;
            map.UiSettings.MapToolbarEnabled = true;
        }
    }
}

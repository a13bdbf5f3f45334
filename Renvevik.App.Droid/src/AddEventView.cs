/*
 * Runs the screen for creating or editing an event. It shows a horizontal list of event types
 * whose backgrounds follow selection, location and address fields that open the Google Places
 * autocomplete overlay, and a confirmation step on back. OnCreate wires the list, the field
 * handlers and the Places SDK. A tap on the address field, or on the location field's right-hand
 * icon, stores that field in txtPlacePickerSender and starts the picker. The result comes back
 * through OnActivityResult to GetPlaceFromPicker, which reads txtPlacePickerSender to decide
 * whether the place name may overwrite the view model's Location.
 */
using Android.App; using Android.Content; using Android.OS; using Android.Views; using Android.Widget; using AndroidX.Core.View; using AndroidX.RecyclerView.Widget; using System; using System.Collections.Generic; using Xamarin.Essentials; using AndroidX.Core.Content; using Google.Android.Material.TextField; using Google.Places.Autocomplete; using Google.Places; using MvvmCross.DroidX.RecyclerView; using Renvevik.App.Core.ViewModels; using Android.Runtime; namespace Renvevik.App.Droid.Views
{
    [Activity(Label = "Add Event View")]
    public class AddEventView : BaseView
    {
        /// <summary>
        /// Request code that links the StartActivityForResult call in LoadPlacePicker to the check
        /// in OnActivityResult.
        /// </summary>
        private static readonly int PLACE_PICKER_REQUEST = 1;
        /// <summary>
        /// txtPlacePickerSender is set just before each LoadPlacePicker call and compared by
        /// reference when the result arrives.
        /// </summary>
        private StyledEditText txtLocation, txtAddress, txtPlacePickerSender;
        private IPlacesClient placesClient;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.AddEventView);

            var recyclerViewTypes = FindViewById<MvxRecyclerView>(Resource.Id.addEventType);
            // Reuses the layout manager already attached to the list and only switches its
            // orientation, so the types show as one row.
            LinearLayoutManager layoutManager = (LinearLayoutManager)recyclerViewTypes.GetLayoutManager();
            layoutManager.Orientation = LinearLayoutManager.Horizontal;
            recyclerViewTypes.SetLayoutManager(layoutManager);
            // Colours each row as it is attached, which covers rows created after a selection, for
            // example when they are scrolled into view.
            recyclerViewTypes.ChildViewAdded += RecyclerViewTypes_ChildViewAdded;

            var viewModel = (AddEventViewModel)ViewModel;
            // On every selection all positions are recoloured, but
            // FindViewHolderForAdapterPosition gives null for rows not laid out, so those rows are
            // skipped and coloured later by RecyclerViewTypes_ChildViewAdded.
            viewModel.TypeSelected += () =>
            {
                for (int i = 0; i < viewModel.Types.Count; i++)
                {
                    EventTypeViewModel eventType = viewModel.Types[i];
                    RecyclerView.ViewHolder viewHolder = recyclerViewTypes.FindViewHolderForAdapterPosition(i);
                    if (viewHolder != null)
                        SetEventTypeBackground(eventType, viewHolder);
                }
            };

            txtLocation = FindViewById<StyledEditText>(Resource.Id.location);
            txtAddress = FindViewById<StyledEditText>(Resource.Id.address);
            txtAddress.Click += TxtAddress_Click;
            txtLocation.Touch += (sender, e) =>
            {
                //2 is the Right Drawable
                var rightIndex = 2;
                if (e.Event.Action == MotionEventActions.Up)
                    if (e.Event.RawX >= (txtLocation.Right - txtLocation.GetCompoundDrawables()[rightIndex].Bounds.Width()))
                    {
                        txtPlacePickerSender = txtLocation;
                        LoadPlacePicker();
                        e.Handled = true;
                        return;
                    }

                // Any other touch stays unhandled, so normal focus and text editing continue.
                e.Handled = false;
            };

            var linearLayout = FindViewById<RelativeLayout>(Resource.Id.main_content);
            Utility.AddDismissKeyboardEvent(linearLayout, this);

            // The Places SDK is set up once per process, so this guard skips it when the activity
            // is created again; it has to run before CreateClient.
            if (!PlacesApi.IsInitialized)
                PlacesApi.Initialize(this, Core.Common.Constants.GoogleApiKeyAndroid);

            placesClient = PlacesApi.CreateClient(this);
        }

        private void TxtAddress_Click(object sender, EventArgs e)
        {
            txtPlacePickerSender = txtAddress;
            LoadPlacePicker();
        }

        void LoadPlacePicker()
        {
            try
            {
                // These are the fields GetPlaceFromPicker later reads: Name, Address and LatLng.
                IList<Place.Field> placeFields = new List<Place.Field>(); placeFields.Add(Place.Field.Id); placeFields.Add(Place.Field.LatLng); placeFields.Add(Place.Field.Name); placeFields.Add(Place.Field.Address);
                Intent intent = new Autocomplete.IntentBuilder(AutocompleteActivityMode.Overlay, placeFields).Build(this);
                // The chosen place arrives in OnActivityResult under PLACE_PICKER_REQUEST.
                StartActivityForResult(intent, PLACE_PICKER_REQUEST);
            }
            catch (Exception)
            {
                ((AddEventViewModel)ViewModel).Alert("Sorry, it looks like you don't have Google Play services installed.");
            }
        }
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Only an Ok result for the picker's code updates the view model, so a cancelled
            // picker changes nothing; base handling still runs for every code.
            if (requestCode == PLACE_PICKER_REQUEST)
                if (resultCode == Result.Ok)
                    GetPlaceFromPicker(data);

            base.OnActivityResult(requestCode, resultCode, data);
        }

        private void GetPlaceFromPicker(Intent data)
        {
            Place place = Autocomplete.GetPlaceFromIntent(data);
            if (place != null)
            {
                var viewModel = (AddEventViewModel)ViewModel;
                // The place name overwrites Location when the picker was opened from the location
                // field, or when Location is blank; picking from the address field keeps a
                // location the user typed.
                if (txtPlacePickerSender == txtLocation || string.IsNullOrWhiteSpace(viewModel.Location))
                    viewModel.Location = place.Name?.ToString();
                string address = place.Address?.ToString();
                // Address and both coordinates are replaced on every successful pick, whichever
                // field opened the picker.
                viewModel.Address = address;
                viewModel.Longitude = place.LatLng.Longitude;
                viewModel.Latitude = place.LatLng.Latitude;
            }
        }

        private void RecyclerViewTypes_ChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {
            MvxRecyclerViewHolder mvxRecyclerViewHolder = (MvxRecyclerViewHolder)((MvxRecyclerView)sender).FindContainingViewHolder(e.Child);
            // A holder whose DataContext is still null is skipped.
            if (mvxRecyclerViewHolder.DataContext != null)
            {
                var eventType = (EventTypeViewModel)mvxRecyclerViewHolder.DataContext;
                SetEventTypeBackground(eventType, mvxRecyclerViewHolder);
            }
        }

        private void SetEventTypeBackground(EventTypeViewModel eventType, RecyclerView.ViewHolder viewHolder)
        {
            var btnType = viewHolder.ItemView.FindViewById<StyledTextView>(Resource.Id.btnType);
            // Selected types get the pink rounded background and all others the blue one.
            Utility.SetBackground(btnType, eventType.Selected ? ContextCompat.GetDrawable(this, Resource.Drawable.pink_rounded) : ContextCompat.GetDrawable(this, Resource.Drawable.blue_rounded));
        }

        public override async void OnBackPressed()
        {
            var viewModel = (AddEventViewModel)ViewModel;

            // Existing events close at once. For a new event, ConfirmGoBack receives the entered
            // values and decides, and the base back action runs only after that await completes.
            var CanGoBack = !viewModel.NewEvent;
            if (!CanGoBack)
                CanGoBack = await viewModel.ConfirmGoBack("Event", new string[] { viewModel.Name, viewModel.Description, viewModel.Location, viewModel.Address, viewModel.Notes});

            if (CanGoBack)
                base.OnBackPressed();
        }
    }
}

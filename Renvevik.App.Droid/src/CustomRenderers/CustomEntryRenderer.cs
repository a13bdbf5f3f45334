/*
 * Turns a CustomEntry of time, date or list type into a field that cannot be typed into and reacts
 * to taps instead. CreateNativeControl sets this up once, when the native edit text is built. Time
 * and date fields get an icon and pass a tap to the element's PickerCommand. List fields open a
 * NumberPicker dialog built by ShowPicker, which writes the chosen item back to the element's
 * SelectedItem. The open dialog is held in _Dialog, which also stops a second dialog from opening
 * while one is shown.
 */
using System;
using AndroidX.AppCompat.App;
using Android.Content;
using Android.Content.Res;
using Renvevik.App.Core.Views;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using Android.Text;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using System.Linq;
using Android.Widget;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(CustomEntry), typeof(Renvevik.App.Droid.CustomRenderers.CustomEntryRenderer))]

namespace Renvevik.App.Droid.CustomRenderers
{
    /// <summary>
    /// Renders CustomEntry so that time, date and list entries cannot be typed into; a tap
    /// opens a choice instead.
    /// </summary>
    public class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context)
        {

        }

        #region Fields

        /// <summary>
        /// Dialog currently on screen, or null; ShowPicker opens nothing while it is set, and it is
        /// cleared on dismiss or Cancel.
        /// </summary>
        private AlertDialog _Dialog;

        #endregion

        #region Methods

        protected override FormsEditText CreateNativeControl()
        {
            var formsEditText = base.CreateNativeControl();

            // Entry type, IsEnabled and IsReadOnly are read only here, when the native control is
            // built, so for time and date fields a later change to them neither adds nor removes
            // the icon or the tap handler.
            if (this.Entry.EntryType == CustomEntry.enmEntryType.Time || this.Entry.EntryType == CustomEntry.enmEntryType.Date)
            {
                Drawable icon = null;

                formsEditText.Focusable = false;

                if (this.Entry.IsEnabled && !this.Entry.IsReadOnly)
                {
                    if (this.Entry.EntryType == CustomEntry.enmEntryType.Time)
                    {
                        formsEditText.InputType = InputTypes.ClassDatetime;
                        icon = ContextCompat.GetDrawable(Context, Resource.Drawable.ic_call);
                    }
                    else
                        icon = ContextCompat.GetDrawable(Context, Resource.Drawable.ic_date);

                    // SetCompoundDrawables draws each drawable using its own bounds, so without
                    // these 25 by 25 pixel bounds the icon would not appear.
                    icon.SetBounds(0, 0, 25, 25);
                    formsEditText.SetCompoundDrawables(null, null, icon, null);
                    formsEditText.Hint = "Tap to select";

                    // Touch fires for both down and up events, so PickerCommand runs only on the
                    // up event.
                    formsEditText.Touch += (sender, e) =>
                    {
                        if (e.Event?.Action == MotionEventActions.Up)
                            Entry.PickerCommand?.Execute(null);
                    };
                }
            }
            else
                if (this.Entry.EntryType == CustomEntry.enmEntryType.List)
            {
                // List entries are chosen from a wheel, not typed, so focus is blocked here
                // too.
                formsEditText.Focusable = false;

                //if not enabled, don't show drop down button
                if (this.Entry.IsEnabled && !this.Entry.IsReadOnly)
                {
                    var icon = ContextCompat.GetDrawable(Context, Resource.Drawable.ic_drop_down_box);
                    icon.SetBounds(0, 0, 25, 25);
                    formsEditText.SetCompoundDrawables(null, null, icon, null);
                }

                // Unlike time and date, the enabled state is checked at each touch. The handler
                // runs on both down and up events, and the _Dialog check in ShowPicker keeps the
                // up event from opening a second dialog.
                formsEditText.Touch += (sender, e) => {
                    if (this.Entry.IsEnabled && !this.Entry.IsReadOnly)
                        ShowPicker();
                };
            }

            return formsEditText;
        }

        private void ShowPicker()
        {
            if (this.Entry.ItemsSource != null && _Dialog == null)
            {
                var picker = new global::Android.Widget.NumberPicker(Context);
                var m_Items = Entry.ItemsSource.Cast<object>().ToList();
                var m_ItemNames = Entry.ItemDisplayNames.ToList();

                // With an empty source the wheel keeps its default range, and pressing OK selects
                // nothing.
                if (m_Items.Any())
                {
                    // For three items the wheel spans 0 to 2. SetDisplayedValues needs at least
                    // that many display names, so ItemDisplayNames must have an entry for every
                    // item, in the same order, because the wheel index picks the item.
                    picker.MaxValue = m_Items.Count() - 1;
                    picker.MinValue = 0;
                    picker.SetDisplayedValues(m_ItemNames.ToArray());
                    picker.WrapSelectorWheel = false;
                    // Blocking descendants keeps the wheel's inner text field from taking focus.
                    picker.DescendantFocusability = DescendantFocusability.BlockDescendants;
                    picker.Value = m_Items.IndexOf(Entry.SelectedItem);
                }

                LinearLayout linearLayout = new LinearLayout(Context);
                linearLayout.Orientation = Orientation.Vertical;
                linearLayout.AddView(picker);
                var dialog = new AlertDialog.Builder(Context);
                dialog.SetView(linearLayout);

                dialog.SetTitle(Entry.Placeholder ?? string.Empty);

                dialog.SetNegativeButton(global::Android.Resource.String.Cancel, (s, a) =>
                {
                    _Dialog = null;
                });

                dialog.SetPositiveButton(global::Android.Resource.String.Ok, (s, a) =>
                {
                    if (this.Entry != null && m_Items.Any())
                        this.Entry.SelectedItem = m_Items[picker.Value];

                    _Dialog.Dismiss();
                });

                _Dialog = dialog.Create();
                // Dismissing by OK, Cancel or back fires this handler; the null-conditional copes
                // with Cancel having already cleared _Dialog.
                _Dialog.DismissEvent += (sender, args) =>
                {
                    _Dialog?.Dispose();
                    _Dialog = null;
                };

                _Dialog?.Show();
            }
        }

        private CustomEntry Entry
        {
            get
            {
                return this.Element as CustomEntry;
            }
        }

        #endregion
    }
}

/*
 * Shows a TasksView by inflating the view of a TasksTableFragment and using that view as the
 * native control. The fragment receives the element's items and its click, refresh, clone and edit
 * commands. The list is measured at its full height, and the element's HeightRequest is set from
 * that measurement on attach and again whenever Items changes.
 */
using System.ComponentModel;
using Android.Content;
using Renvevik.App.Droid.Fragments;
using Renvevik.App.Core.Views;
using Xamarin.Forms.Platform.Android.AppCompat;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Renvevik.App.Core.Models;
using Android.Views;
using AndroidX.AppCompat.App;
using Android.OS;
using Plugin.CurrentActivity;
using View = Android.Views.View;

[assembly: ExportRenderer(typeof(TasksView), typeof(Renvevik.App.Droid.CustomRenderers.TasksViewRenderer))]

namespace Renvevik.App.Droid.CustomRenderers
{
    public class TasksViewRenderer : Xamarin.Forms.Platform.Android.AppCompat.ViewRenderer<TasksView, View>
    {
        private TasksTableFragment _fragment;
        private View _view;

        public TasksViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TasksView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement == null)
                return;

            AppCompatActivity targetActivity = CrossCurrentActivity.Current.Activity as AppCompatActivity;

            // A new fragment is built whenever a new element is attached.
            _fragment = new TasksTableFragment(targetActivity, Element.Items, Element.ClickCommand, Element.RefreshTasksCommand, Element.CloneTaskCommand, Element.EditTaskCommand);

            LayoutInflater layoutInflater = LayoutInflater.From(targetActivity);
            // The fragment's view is created by calling OnCreateView directly, with this renderer
            // as the container.
            _view = _fragment.OnCreateView(layoutInflater, this, null);
            // A zero measure spec is unspecified, so the view reports the height it needs for all
            // its rows, and that height becomes the HeightRequest.
            _view.Measure(0, 0);

            Element.HeightRequest = Utility.DpFromPx(targetActivity, _view.MeasuredHeight);

            SetNativeControl(_view);
        }

        protected override void OnElementPropertyChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            if (e.PropertyName == TasksView.ItemsProperty.PropertyName)
            {
                // Relies on _fragment and _view being set in OnElementChanged. The recycler gets
                // the new list, and the view is remeasured so the element grows or shrinks with
                // it.
                _fragment.RecyclerViewTasks.ItemsSource = Element.Items;

                _view.Measure(0, 0);

                Element.HeightRequest = Utility.DpFromPx(CrossCurrentActivity.Current.Activity, _view.MeasuredHeight);
            }

            base.OnElementPropertyChanged(sender, e);
        }
    }
}

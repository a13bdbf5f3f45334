/*
 * A Xamarin.Forms view with no layout or drawing of its own that only exposes bindable properties:
 * a collection of task view models, click, refresh, clone and edit commands, and a click-command
 * parameter. Each property is backed by a static BindableProperty owned by TasksView, so it can be
 * set directly or bound from a page. All are one-way and default to null.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Renvevik.App.Core.ViewModels;
using Xamarin.Forms;

namespace Renvevik.App.Core.Views
{
    public class TasksView : View
    {
        /// <summary>
        /// One-way means values flow only from the binding source into the view. Only assigning a
        /// new collection instance goes through this property; adds and removes on the same
        /// instance are signalled by the collection's own change events.
        /// </summary>
        public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create(nameof(Items), typeof(ObservableCollection<TaskViewModel>), typeof(TasksView), default(ObservableCollection<TaskViewModel>), BindingMode.OneWay);

        public static readonly BindableProperty ClickCommandProperty =
            BindableProperty.Create(nameof(ClickCommand), typeof(ICommand), typeof(TasksView), default(ICommand), BindingMode.OneWay);

        /// <summary>
        /// Typed as object so any value can accompany ClickCommand; it is stored separately and is
        /// not tied to that command.
        /// </summary>
        public static readonly BindableProperty ClickCommandParameterProperty =
            BindableProperty.Create(nameof(ClickCommandParameter), typeof(object), typeof(TasksView), default(object), BindingMode.OneWay);

        public static readonly BindableProperty RefreshTasksCommandProperty =
            BindableProperty.Create(nameof(RefreshTasksCommand), typeof(ICommand), typeof(TasksView), default(ICommand), BindingMode.OneWay);

        public static readonly BindableProperty CloneTaskCommandProperty =
            BindableProperty.Create(nameof(CloneTaskCommand), typeof(ICommand), typeof(TasksView), default(ICommand), BindingMode.OneWay);

        public static readonly BindableProperty EditTaskCommandProperty =
            BindableProperty.Create(nameof(EditTaskCommand), typeof(ICommand), typeof(TasksView), default(ICommand), BindingMode.OneWay);

        public ICommand ClickCommand
        {
            get => (ICommand)GetValue(ClickCommandProperty);
            set => SetValue(ClickCommandProperty, value);
        }
        public object ClickCommandParameter
        {
            get => GetValue(ClickCommandParameterProperty);
            set => SetValue(ClickCommandParameterProperty, value);
        }
        public ICommand RefreshTasksCommand
        {
            get => (ICommand)GetValue(RefreshTasksCommandProperty);
            set => SetValue(RefreshTasksCommandProperty, value);
        }

        public ICommand CloneTaskCommand
        {
            get => (ICommand)GetValue(CloneTaskCommandProperty);
            set => SetValue(CloneTaskCommandProperty, value);
        }
        public ICommand EditTaskCommand
        {
            get => (ICommand)GetValue(EditTaskCommandProperty);
            set => SetValue(EditTaskCommandProperty, value);
        }
        /// <summary>
        /// The getter casts the stored value, so an unset property returns null rather than an
        /// empty collection.
        /// </summary>
        public ObservableCollection<TaskViewModel> Items
        {
            get => (ObservableCollection<TaskViewModel>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }
    }
}

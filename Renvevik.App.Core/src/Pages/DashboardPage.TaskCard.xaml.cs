/*
 * Builds the dashboard's task-card template: a frame stacking a due-date label above a name label,
 * whose text, colours and border bind to each item's task view model.
 */
using Renvevik.App.Core.ViewModels;
using Plugin.AudioRecorder;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Pages
{
    public partial class DashboardPage : ContentPage
    {
        private static DataTemplate CreateTaskTemplate()
        {
            // The factory runs once for each card, so every card gets its own controls, bound to
            // that item's binding context.
            return new DataTemplate(() =>
            {
                var dueDateLabel = new Label();
                // nameof keeps these binding paths checked against TaskViewModel when its
                // properties are renamed.
                dueDateLabel.SetBinding(Label.TextProperty, nameof(TaskViewModel.DueDateText));
                dueDateLabel.SetBinding(Label.TextColorProperty, nameof(TaskViewModel.DateTextColor));

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, nameof(TaskViewModel.Name));

                var frame = new Frame
                {
                    Content = new StackLayout
                    {
                        Children = { dueDateLabel, nameLabel }
                    }
                };
                frame.SetBinding(Frame.BorderColorProperty, nameof(TaskViewModel.BorderColor));

                return frame;
            });
        }
    }
}

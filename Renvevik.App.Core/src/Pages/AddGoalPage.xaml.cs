/*
 * Builds the goal-editing page entirely in code, binding every control to an AddGoalViewModel by
 * member name and routing taps to its commands. The goal type can only be changed on a new goal,
 * and the current-value field is switched off while the goal is linked to a social profile.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Core.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#pragma warning disable XFS0009 // Namespace does not match expected convention

namespace Renvevik.App.Core.Pages
#pragma warning restore XFS0009 // Namespace does not match expected convention
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddGoalPage : ContentPage
    {
        /// <summary>
        /// These are assigned only inside InitializeComponent, so they stay null until the
        /// constructor has run.
        /// </summary>
        private ImageButtonRelativeSize BackButton;
        private Image AddButton;
        private Span Url;

        public AddGoalPage()
        {
            // Without this call Content is never set and the page shows nothing.
            InitializeComponent ();
        }

        /// <summary>
        /// Every binding names an AddGoalViewModel member by path only, so the page works only once
        /// its BindingContext is set to that view model.
        /// </summary>
        private void InitializeComponent()
        {
            var inverseBoolean = new InverseBooleanConverter();

            // Header
            BackButton = new ImageButtonRelativeSize();
            var backTap = new TapGestureRecognizer();
            backTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(AddGoalViewModel.CloseCommand));
            BackButton.GestureRecognizers.Add(backTap);

            var titleLabel = new Label { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Center };
            titleLabel.SetBinding(Label.TextProperty, nameof(AddGoalViewModel.Title));

            var actionLabel = new Label { VerticalOptions = LayoutOptions.Center };
            var actionTap = new TapGestureRecognizer();
            actionTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(AddGoalViewModel.MainActionCommand));
            actionLabel.GestureRecognizers.Add(actionTap);
            actionLabel.SetBinding(Label.TextProperty, nameof(AddGoalViewModel.ActionTitle));

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { BackButton, titleLabel, actionLabel }
            };

            // Goal type
            var typePicker = new Picker();
            typePicker.SetBinding(Picker.ItemsSourceProperty, nameof(AddGoalViewModel.Types));
            typePicker.SetBinding(Picker.SelectedItemProperty, nameof(AddGoalViewModel.Type), BindingMode.TwoWay);
            typePicker.SetBinding(IsEnabledProperty, nameof(AddGoalViewModel.NewGoal));

            // Social profile
            var platformLabel = new Label();
            platformLabel.SetBinding(Label.TextProperty, nameof(AddGoalViewModel.SocialPlatformName));

            var usernameLabel = new Label();
            usernameLabel.SetBinding(Label.TextProperty, nameof(AddGoalViewModel.SocialPlatformUsername));
            var profileTap = new TapGestureRecognizer();
            profileTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(AddGoalViewModel.GoToSocialProfileCommand));
            usernameLabel.GestureRecognizers.Add(profileTap);

            Url = new Span();
            Url.SetBinding(Span.TextProperty, nameof(AddGoalViewModel.SocialPlatformName));
            var pageTap = new TapGestureRecognizer();
            pageTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(AddGoalViewModel.GoToSocialPageCommand));
            Url.GestureRecognizers.Add(pageTap);
            var urlLabel = new Label { FormattedText = new FormattedString { Spans = { Url } } };

            var socialLayout = new StackLayout { Children = { platformLabel, usernameLabel, urlLabel } };
            socialLayout.SetBinding(IsVisibleProperty, nameof(AddGoalViewModel.IsLinkedToSocialProfile));

            // Target
            var targetEntry = new Entry { Keyboard = Keyboard.Numeric };
            targetEntry.SetBinding(Entry.TextProperty, nameof(AddGoalViewModel.Target), BindingMode.TwoWay);

            var targetDateLabel = new Label();
            var dateTap = new TapGestureRecognizer();
            dateTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(AddGoalViewModel.LoadDatePickerCommand));
            targetDateLabel.GestureRecognizers.Add(dateTap);
            targetDateLabel.SetBinding(Label.TextProperty, nameof(AddGoalViewModel.TargetDate), stringFormat: "{0:d}");

            // Initial value, only for new goals
            var initialEntry = new Entry { Keyboard = Keyboard.Numeric };
            initialEntry.SetBinding(Entry.TextProperty, nameof(AddGoalViewModel.Initial), BindingMode.TwoWay);
            initialEntry.SetBinding(IsVisibleProperty, nameof(AddGoalViewModel.NewGoal));

            var initialLabel = new Label { Text = "Initial" };
            initialLabel.SetBinding(IsVisibleProperty, nameof(AddGoalViewModel.NewGoal));

            // Current value, filled in from the profile when linked
            var currentEntry = new Entry { Keyboard = Keyboard.Numeric };
            currentEntry.SetBinding(Entry.TextProperty, nameof(AddGoalViewModel.Current), BindingMode.TwoWay);
            currentEntry.SetBinding(IsEnabledProperty, nameof(AddGoalViewModel.IsLinkedToSocialProfile), converter: inverseBoolean);

            var currentLabel = new Label { Text = "Current" };
            currentLabel.SetBinding(IsEnabledProperty, nameof(AddGoalViewModel.IsLinkedToSocialProfile), converter: inverseBoolean);

            // Actions
            AddButton = new Image();
            var addTap = new TapGestureRecognizer();
            addTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(AddGoalViewModel.AddCommand));
            AddButton.GestureRecognizers.Add(addTap);

            var saveButton = new Button { Text = "Save" };
            saveButton.SetBinding(Button.CommandProperty, nameof(AddGoalViewModel.SaveCommand));

            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Children =
                    {
                        header,
                        typePicker,
                        socialLayout,
                        new Label { Text = "Target" },
                        targetEntry,
                        new Label { Text = "Target date" },
                        targetDateLabel,
                        initialLabel,
                        initialEntry,
                        currentLabel,
                        currentEntry,
                        AddButton,
                        saveButton
                    }
                }
            };
        }

        /// <summary>
        /// Used only on the current-value entry and label, so they are enabled just when the goal
        /// is not linked to a social profile.
        /// </summary>
        private class InverseBooleanConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Anything other than a boolean true, including null or a non-bool value, maps to
                // true, so the current-value field stays enabled until IsLinkedToSocialProfile is
                // actually true.
                return !(value is bool b && b);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Negation is its own inverse, so writing back applies the same rule as reading.
                return !(value is bool b && b);
            }
        }
    }
}

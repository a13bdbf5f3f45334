/*
 * Builds the projects page's view tree in code: a pull-to-refresh wrapper around an iOS-only top
 * bar and a scrolling column of today's tasks and projects, each list paired with an empty-state
 * view that view-model flags show or hide. Sizes and margins come from ByIdiom pairs, and colours
 * and fonts from FindResource.
 */
using Xamarin.Forms.Xaml;

using Xamarin.CommunityToolkit.Helpers;


using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

using Xamarin.Essentials;
using Renvevik.App.Core.ViewModels;
using Renvevik.App.Core.Views;

namespace Renvevik.App.Core.Pages
{
    public partial class ProjectsPage : ContentPage
    {
        private Views.MenuButton MenuButton;
        private ImageButtonRelativeSize AddButton;

        private static readonly Color PageBackground = Color.FromHex("#32313F");
        private static readonly Color SectionBackground = Color.FromHex("#2C2C39");
        private static readonly Color SectionLine = Color.FromHex("#464553");

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            BackgroundColor = PageBackground;
            On<iOS>().SetUseSafeArea(true);

            var refreshView = new RefreshView
            {
                Margin = Device.RuntimePlatform == Device.Android ? new Thickness(0, 10, 0, 80) : new Thickness(0)
            };
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding(nameof(ProjectsViewModel.IsBusy), BindingMode.TwoWay));
            refreshView.SetBinding(RefreshView.CommandProperty, nameof(ProjectsViewModel.ReloadCommand));

            var rootLayout = new StackLayout();

            var topBar = new Grid
            {
                Margin = new Thickness(10, 0, 10, 0),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto, *, Auto"),
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString(ByIdiom("45", "60")),
                Padding = new Thickness(0, 0, 0, 10),
                IsVisible = Device.RuntimePlatform == Device.iOS
            };

            var menuButton = new Views.MenuButton
            {
                Source = "btn_topbar_main_menu.png",
                HeightRequest = 5,
                WidthRequest = 5,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(menuButton, 0);
            topBar.Children.Add(menuButton);

            var artistLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = FindResource<Color>("CustomOrange"),
                HorizontalOptions = LayoutOptions.Center,
                FontSize = ByIdiom(30d, 65d),
                FontFamily = FindResource<string>("Knockout")
            };
            Grid.SetColumnSpan(artistLabel, 3);
            artistLabel.SetBinding(Label.TextProperty, new Binding(nameof(ProjectsViewModel.ArtistName)));
            topBar.Children.Add(artistLabel);

            var addButton = new ImageButtonRelativeSize
            {
                Source = "btn_topbar_new.png",
                Margin = new Thickness(5, 0, 10, 0),
                VerticalOptions = LayoutOptions.Center
            };
            addButton.SetBinding(ImageButton.CommandProperty, nameof(ProjectsViewModel.ShowAddProjectCommand));
            Grid.SetColumn(addButton, 2);
            addButton.SetValue(ImageButtonRelativeSize.HeightScaleProperty, 0.042);
            addButton.SetValue(ImageButtonRelativeSize.AspectRatioProperty, 1d);
            topBar.Children.Add(addButton);

            rootLayout.Children.Add(topBar);

            var content = new StackLayout
            {
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            var headerLabel = new Label
            {
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = ByIdiom(14d, 26d),
                FontFamily = FindResource<string>("SourceSansProIt"),
                LineHeight = 1.2,
                TextType = TextType.Html,
                Margin = ByIdiom(new Thickness(15, 5, 15, 5), new Thickness(30, 10, 30, 10)),
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            headerLabel.SetBinding(Label.TextProperty, new Binding(nameof(ProjectsViewModel.HeaderText)));
            content.Children.Add(headerLabel);

            var tasksHeader = new Grid
            {
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*"),
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString(ByIdiom("45", "90")),
                VerticalOptions = LayoutOptions.Start,
                RowSpacing = 0,
                Margin = ByIdiom(new Thickness(0, 15, 0, 1), new Thickness(0, 30, 0, 2)),
                BackgroundColor = SectionBackground
            };

            var tasksTitle = new Label
            {
                Text = "TASKS DUE TODAY",
                TextColor = Color.White,
                FontSize = ByIdiom(18d, 36d),
                Padding = ByIdiom(new Thickness(15, 0, 0, 0), new Thickness(30, 0, 0, 0)),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = FindResource<string>("Knockout")
            };
            tasksHeader.Children.Add(tasksTitle);

            var allTasksButton = new Button
            {
                Text = "ALL TASKS",
                TextColor = FindResource<Color>("CustomOrange"),
                FontSize = ByIdiom(12d, 24d),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Padding = new Thickness(0),
                Background = (Brush)new BrushTypeConverter().ConvertFromInvariantString("Transparent"),
                FontFamily = FindResource<string>("SourceSansProBold"),
                Margin = new Thickness(0, 0, 2, 0)
            };
            allTasksButton.SetBinding(Button.CommandProperty, nameof(ProjectsViewModel.AllTasksCommand));
            Grid.SetColumn(allTasksButton, 1);
            tasksHeader.Children.Add(allTasksButton);

            var tasksLine = new BoxView
            {
                BackgroundColor = SectionLine,
                HeightRequest = ByIdiom(1d, 2d),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetColumnSpan(tasksLine, 2);
            tasksHeader.Children.Add(tasksLine);

            var tasksMarker = new BoxView
            {
                BackgroundColor = Color.White,
                Opacity = 0.5,
                WidthRequest = ByIdiom(3d, 6d),
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(tasksMarker, 0);
            tasksHeader.Children.Add(tasksMarker);

            content.Children.Add(tasksHeader);

            var tasksView = new TasksView
            {
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            tasksView.SetBinding(TasksView.ItemsProperty, nameof(ProjectsViewModel.DisplayTasks));
            tasksView.SetBinding(TasksView.ClickCommandProperty, nameof(ProjectsViewModel.ViewTaskCommand));
            tasksView.SetBinding(TasksView.RefreshTasksCommandProperty, nameof(ProjectsViewModel.RefreshTasksCommand));
            tasksView.SetBinding(TasksView.CloneTaskCommandProperty, nameof(ProjectsViewModel.CloneTaskCommand));
            tasksView.SetBinding(TasksView.EditTaskCommandProperty, nameof(ProjectsViewModel.EditTaskCommand));
            content.Children.Add(tasksView);

            var noTasksView = new EmptyView();
            noTasksView.SetBinding(EmptyView.MessageProperty, nameof(ProjectsViewModel.NoTasksMessage));
            noTasksView.SetValue(EmptyView.ButtonTextProperty, "CREATE TASK");
            noTasksView.SetBinding(EmptyView.ButtonCommandProperty, nameof(ProjectsViewModel.AddTaskCommand));
            noTasksView.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, nameof(ProjectsViewModel.NoTasks));
            content.Children.Add(noTasksView);

            var includeCompletedLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Padding = ByIdiom(new Thickness(0, 0, 0, 5), new Thickness(0, 0, 0, 10)),
                Margin = ByIdiom(new Thickness(0, 15, 5, 0), new Thickness(0, 30, 10, 0)),
                Spacing = 0
            };

            var includeCompletedCheckBox = new CheckBox
            {
                Color = Color.White
            };
            includeCompletedCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(ProjectsViewModel.IncludeCompleted));
            includeCompletedLayout.Children.Add(includeCompletedCheckBox);

            var includeCompletedLabel = new Label
            {
                Text = "Include completed",
                TextColor = FindResource<Color>("GrayText"),
                FontSize = ByIdiom(13d, 24d),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            includeCompletedLayout.Children.Add(includeCompletedLabel);

            content.Children.Add(includeCompletedLayout);

            var projectsHeader = new Grid
            {
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*"),
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString(ByIdiom("45", "90")),
                VerticalOptions = LayoutOptions.Start,
                RowSpacing = 0,
                Padding = ByIdiom(new Thickness(0, 0, 0, 2), new Thickness(0, 0, 0, 4)),
                BackgroundColor = SectionBackground
            };

            var projectsTitle = new Label
            {
                Text = "PROJECTS",
                TextColor = Color.White,
                FontSize = ByIdiom(18d, 36d),
                Padding = ByIdiom(new Thickness(15, 0, 0, 0), new Thickness(30, 0, 0, 0)),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = FindResource<string>("Knockout")
            };
            projectsHeader.Children.Add(projectsTitle);

            double buttonsSpacing = 0d;
            if (Device.RuntimePlatform == Device.iOS)
                buttonsSpacing = ByIdiom(5d, 10d);
            else if (Device.RuntimePlatform == Device.Android)
                buttonsSpacing = ByIdiom(2d, 4d);

            var newProjectLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = buttonsSpacing
            };
            Grid.SetColumn(newProjectLayout, 1);

            var newProjectImage = new ImageButton
            {
                Source = "btn_addnew.png",
                HeightRequest = ByIdiom(25d, 50d),
                WidthRequest = ByIdiom(25d, 50d),
                BackgroundColor = Color.Transparent
            };
            Grid.SetColumn(newProjectImage, 2);
            newProjectImage.SetBinding(ImageButton.CommandProperty, nameof(ProjectsViewModel.ShowAddProjectCommand));
            newProjectLayout.Children.Add(newProjectImage);

            var newProjectButton = new Button
            {
                Text = "NEW PROJECT",
                TextColor = FindResource<Color>("CustomOrange"),
                FontSize = ByIdiom(12d, 24d),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Padding = new Thickness(0),
                Background = (Brush)new BrushTypeConverter().ConvertFromInvariantString("Transparent"),
                FontFamily = FindResource<string>("SourceSansProBold"),
                Margin = ByIdiom(new Thickness(0, 0, 2, 0), new Thickness(0, 0, 4, 0))
            };
            newProjectButton.SetBinding(Button.CommandProperty, nameof(ProjectsViewModel.ShowAddProjectCommand));
            Grid.SetColumn(newProjectButton, 1);
            newProjectLayout.Children.Add(newProjectButton);

            projectsHeader.Children.Add(newProjectLayout);

            var projectsMarker = new BoxView
            {
                BackgroundColor = Color.White,
                Opacity = 0.5,
                WidthRequest = ByIdiom(3d, 6d),
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(projectsMarker, 0);
            projectsHeader.Children.Add(projectsMarker);

            content.Children.Add(projectsHeader);

            var projectsList = new StackLayout
            {
                Margin = ByIdiom(new Thickness(10), new Thickness(20)),
                Spacing = 0
            };
            projectsList.SetBinding(BindableLayout.ItemsSourceProperty, nameof(ProjectsViewModel.DisplayProjects));
            projectsList.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, new Binding(nameof(ProjectsViewModel.NoProjects), converter: FindResource<IValueConverter>("InverseBoolConverter")));

            var projectTemplate = new DataTemplate(LoadDataTemplate);
            BindableLayout.SetItemTemplate(projectsList, projectTemplate);
            content.Children.Add(projectsList);

            var noProjectsView = new EmptyView();
            noProjectsView.SetBinding(EmptyView.MessageProperty, nameof(ProjectsViewModel.NoProjectsMessage));
            noProjectsView.SetValue(EmptyView.ButtonTextProperty, "CREATE PROJECT");
            noProjectsView.SetBinding(EmptyView.ButtonCommandProperty, nameof(ProjectsViewModel.ShowAddProjectCommand));
            noProjectsView.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, nameof(ProjectsViewModel.NoProjects));
            content.Children.Add(noProjectsView);

            var scrollView = new Xamarin.Forms.ScrollView
            {
                Content = content
            };
            var contentView = new ContentView
            {
                Content = scrollView
            };
            rootLayout.Children.Add(contentView);

            refreshView.Content = rootLayout;
            Content = refreshView;

            MenuButton = menuButton;
            AddButton = addButton;
        }

        private static T ByIdiom<T>(T phone, T tablet)
        {
            // Any idiom other than Tablet, such as Desktop or TV, gets the phone value.
            return Device.Idiom == TargetIdiom.Tablet ? tablet : phone;
        }

        private static T FindResource<T>(string key)
        {
            // Returns default when there is no current application, the key is missing, or the
            // value's type doesn't match.
            if (Xamarin.Forms.Application.Current != null && Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out object value) && (value is T || value is OnPlatform<T>))
                return value is OnPlatform<T> onPlatform ? onPlatform : (T)value;
            return default(T);
        }
    }
}

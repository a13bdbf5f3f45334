/*
 * Builds the dashboard entirely in code: a header, greeting and quote area, task and event
 * sections, and a grid of menu tiles, all inside a pull-to-refresh scroll view. Every binding is a
 * string path resolved against the page's BindingContext. Task rows come from TaskItemTemplate and
 * event tiles from the page's own LoadDataTemplate.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Renvevik.App.Core.Views;
using Xamarin.Essentials;


namespace Renvevik.App.Core.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DashboardPage : ContentPage
	{
		MenuButton MenuButton;
		ImageButtonRelativeSize EditProfileButton, NewButton;
		LottieAnimationView animationView;

		public DashboardPage()
		{
			// Bindings stay unresolved until a BindingContext is assigned, and this constructor
			// sets none.
			InitializeComponent();
		}

		/// <summary>
		/// Every binding here resolves against the view model set as BindingContext; a renamed
		/// property fails silently at runtime.
		/// </summary>
		private void InitializeComponent()
		{
			MenuButton = new MenuButton();

			EditProfileButton = new ImageButtonRelativeSize();
			EditProfileButton.SetBinding(ImageButtonRelativeSize.CommandProperty, "EditProfileCommand");

			NewButton = new ImageButtonRelativeSize();
			NewButton.SetBinding(ImageButtonRelativeSize.CommandProperty, "AddCommand");

			var artistNameLabel = new Label { FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center };
			artistNameLabel.SetBinding(Label.TextProperty, "ArtistName");

			var header = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Auto }
				}
			};
			header.Children.Add(MenuButton, 0, 0);
			header.Children.Add(artistNameLabel, 1, 0);
			header.Children.Add(EditProfileButton, 2, 0);
			header.Children.Add(NewButton, 3, 0);

			var greetingLabel = new Label { FontSize = 22 };
			greetingLabel.SetBinding(Label.TextProperty, "Greeting");

			var welcomeMessageLabel = new Label();
			welcomeMessageLabel.SetBinding(Label.TextProperty, "WelcomeMessage");

			var quoteLabel = new Label { FontAttributes = FontAttributes.Italic };
			quoteLabel.SetBinding(Label.TextProperty, "Quote");
			quoteLabel.SetBinding(IsVisibleProperty, "HaveQuote");

			var quoteAuthorLabel = new Label { HorizontalTextAlignment = TextAlignment.End };
			quoteAuthorLabel.SetBinding(Label.TextProperty, "QuoteAuthor");
			quoteAuthorLabel.SetBinding(IsVisibleProperty, "HaveQuote");

			var quoteErrorButton = new Button { Text = "Try again" };
			quoteErrorButton.SetBinding(IsVisibleProperty, "HaveQuoteError");
			quoteErrorButton.SetBinding(Button.CommandProperty, "LoadInspirationCommand");

			animationView = new LottieAnimationView { HeightRequest = 60 };
			animationView.SetBinding(IsVisibleProperty, "LoadingQuote");

			var quoteSection = new StackLayout
			{
				Children = { quoteLabel, quoteAuthorLabel, quoteErrorButton, animationView }
			};

			var tasksSection = BuildSection("Tasks", "AddTaskCommand", "TasksMore", "HasMoreTasks", "ViewTasksCommand",
				"DisplayTasks", "NoTasks", "NoTasksMessage", new DataTemplate(new TaskItemTemplate().LoadDataTemplate));

			var eventsSection = BuildSection("Events", "AddEventCommand", "EventsMore", "HasMoreEvents", "ViewEventsCommand",
				"DisplayEvents", "NoEvents", "NoEventsMessage", new DataTemplate(LoadDataTemplate));

			var menuGrid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Star }
				}
			};
			menuGrid.Children.Add(BuildMenuTile("Projects", "ViewProjectsCommand"), 0, 0);
			menuGrid.Children.Add(BuildMenuTile("Goals", "ViewGoalsCommand"), 1, 0);
			menuGrid.Children.Add(BuildMenuTile("Events", "ViewEventsCommand"), 0, 1);
			menuGrid.Children.Add(BuildMenuTile("Finances", "ViewFinancesCommand"), 1, 1);
			menuGrid.Children.Add(BuildMenuTile("Social", "ViewSocialCommand"), 0, 2);

			var refreshView = new RefreshView
			{
				Content = new ScrollView
				{
					Content = new StackLayout
					{
						Padding = new Thickness(16),
						Spacing = 12,
						Children =
						{
							header,
							greetingLabel,
							welcomeMessageLabel,
							quoteSection,
							tasksSection,
							eventsSection,
							menuGrid
						}
					}
				}
			};
			refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsBusy", BindingMode.OneWay));
			refreshView.SetBinding(RefreshView.CommandProperty, "ReloadCommand");

			Content = refreshView;
		}

		/// <summary>
		/// Builds one list section; every string argument is a binding path on the page's
		/// BindingContext, not display text (except title). The add command is bound twice: to the
		/// "+" header button and to the "Add" button shown only when the section is empty.
		/// </summary>
		private static View BuildSection(string title, string addCommand, string moreText, string hasMore,
			string viewCommand, string items, string noItems, string noItemsMessage, DataTemplate itemTemplate)
		{
			var titleLabel = new Label { Text = title, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center };

			var addButton = new Button { Text = "+" };
			addButton.SetBinding(Button.CommandProperty, addCommand);

			var moreLabel = new Label { VerticalOptions = LayoutOptions.Center };
			moreLabel.SetBinding(Label.TextProperty, moreText);
			// The more label and the view button both follow hasMore, so they appear and vanish
			// together.
			moreLabel.SetBinding(IsVisibleProperty, hasMore);

			var viewButton = new Button { Text = ">" };
			viewButton.SetBinding(IsVisibleProperty, hasMore);
			viewButton.SetBinding(Button.CommandProperty, viewCommand);

			// The empty ContentView with FillAndExpand absorbs spare width, pushing the "more"
			// label and view button to the right edge.
			var sectionHeader = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children = { titleLabel, addButton, new ContentView { HorizontalOptions = LayoutOptions.FillAndExpand }, moreLabel, viewButton }
			};

			var itemsLayout = new StackLayout();
			// BindableLayout renders every item in the source with no virtualization.
			itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, items);
			// Each item in the bound collection gets its own view from itemTemplate, so the
			// template decides how tasks and events look.
			BindableLayout.SetItemTemplate(itemsLayout, itemTemplate);

			var noItemsLabel = new Label();
			noItemsLabel.SetBinding(Label.TextProperty, noItemsMessage);
			// Visibility follows the separate noItems path, not the item count, so the view model
			// must keep noItems in step with items.
			noItemsLabel.SetBinding(IsVisibleProperty, noItems);

			var noItemsAddButton = new Button { Text = "Add" };
			noItemsAddButton.SetBinding(Button.CommandProperty, addCommand);
			noItemsAddButton.SetBinding(IsVisibleProperty, noItems);

			return new StackLayout
			{
				Children = { sectionHeader, itemsLayout, noItemsLabel, noItemsAddButton }
			};
		}

		private static View BuildMenuTile(string text, string command)
		{
			var button = new Button { Text = text };
			// The command resolves by path against the inherited BindingContext, so a wrong path
			// leaves the tile doing nothing.
			button.SetBinding(Button.CommandProperty, command);
			return button;
		}
	}
}

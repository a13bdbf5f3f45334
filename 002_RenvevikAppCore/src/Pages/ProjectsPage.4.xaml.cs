using Renvevik.App.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Pages {
	public partial class ProjectsPage : Xamarin.Forms.ContentPage {
		/// <summary>
		/// Builds one project card as a single-column grid: name in row 0, completion line in row
		/// 1, view button in row 2. Every size has a phone value and a tablet value, the tablet one
		/// about double.
		/// </summary>
		object LoadDataTemplate() {
			var grid = new Grid
			{
				Margin = new Thickness(0, 0, 0, Device.OnIdiom(phone: 10, tablet: 20)),
				Padding = Device.OnIdiom(phone: 5, tablet: 10),
				BackgroundColor = Color.FromHex("#25252F"),
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star }
				}
			};

			// The 40 or 80 side margins keep wrapped name text clear of the edit and delete icons
			// that overlay the same rows.
			var nameLabel = new Label
			{
				TextColor = Color.White,
				Padding = Device.OnIdiom(phone: new Thickness(0, 5), tablet: new Thickness(0, 10)),
				VerticalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.Center,
				FontSize = Device.OnIdiom(phone: 26, tablet: 50),
				FontFamily = (OnPlatform<string>)Application.Current.Resources["Knockout"],
				Margin = Device.OnIdiom(phone: new Thickness(40, 10, 40, 0), tablet: new Thickness(80, 20, 80, 0)),
				LineBreakMode = LineBreakMode.WordWrap,
			};
			nameLabel.SetBinding(Label.TextProperty, "Name");
			nameLabel.SetBinding(Label.TextDecorationsProperty, "TextDecoration");
			grid.Children.Add(nameLabel);

			var completedStack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center,
			};
			// Rows count from zero, so the name label stays in row 0 by default.
			Grid.SetRow(completedStack, 1);

			var completedLabel = new Label
			{
				FontSize = Device.OnIdiom(phone: 16, tablet: 30),
				TextColor = Color.White,

				VerticalOptions = LayoutOptions.Center,
			};

			completedLabel.SetBinding(Label.TextProperty, "CompletedText");
			completedStack.Children.Add(completedLabel);

			var completedImage = new Image
			{
				Source = "icon_schedule_checkmark.png",
				HeightRequest = Device.OnIdiom(20,40),
				WidthRequest = Device.OnIdiom(phone: 20, tablet: 40),
				VerticalOptions = LayoutOptions.Center
			};

			// The check mark shows only while the bound Completed value is true.
			completedImage.SetBinding(Image.IsVisibleProperty, "Completed");
			completedStack.Children.Add(completedImage);
			grid.Children.Add(completedStack);

			var viewProjectButton = new Button
			{
				Text = "VIEW PROJECT",
				TextColor = Color.White,
				FontSize = Device.OnIdiom(13,24),
				BackgroundColor = (Color)Application.Current.Resources["CustomOrange"],
				WidthRequest = Device.OnIdiom(phone: 300, tablet: 600),
				HeightRequest = Device.OnIdiom(phone: 50, tablet: 90),
				Margin = Device.OnIdiom(phone: new Thickness(20, 20, 20, 15), tablet: new Thickness(40, 40, 40, 30)),
				HorizontalOptions = LayoutOptions.Center,
				FontFamily = (OnPlatform<string>)Application.Current.Resources["SourceSansProBold"],
				CornerRadius = Device.OnIdiom(phone: 25, tablet: 45)
			};
			Grid.SetRow(viewProjectButton, 2);
			// The card's BindingContext is the project item, so commands are looked up on the
			// nearest ancestor whose BindingContext is a ProjectsViewModel; without that ancestor
			// the binding stays unset and the button does nothing.
			viewProjectButton.SetBinding(Button.CommandProperty, new Binding("ViewProjectCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ProjectsViewModel))));
			// Path "." passes the whole project item to the command, not a property of it.
			viewProjectButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
			grid.Children.Add(viewProjectButton);

			var buttonStack = new StackLayout
			{
				VerticalOptions = LayoutOptions.Start,
				Orientation = StackOrientation.Vertical,
				Margin = Device.OnIdiom(phone: new Thickness(0, 10, 10, 0), tablet: new Thickness(0, 20, 20, 0)),
				HorizontalOptions = LayoutOptions.End,
				Spacing = Device.OnIdiom(phone: 30, tablet: 60),
			};
			// Spanning all three rows lets the icons overlay the name, completion line and button
			// at the top right instead of taking a row of their own.
			Grid.SetRowSpan(buttonStack, 3);

			var editButton = new ImageButton
			{
				StyleId = "EditButton",
				Source = "icon_goals_edit.png",
				BackgroundColor = Color.Transparent,
				HeightRequest = Device.OnIdiom(phone: 20, tablet: 40),
				WidthRequest = Device.OnIdiom(phone: 20, tablet: 40),
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(0),
			};
			editButton.SetBinding(ImageButton.CommandProperty, new Binding("ShowEditProjectCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ProjectsViewModel))));
			editButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
			buttonStack.Children.Add(editButton);

			var deleteButton = new ImageButton
			{
				StyleId = "DeleteButton",
				Source = "icon_goals_delete.png",
				BackgroundColor = Color.Transparent,
				HeightRequest = Device.OnIdiom(phone: 20, tablet: 40),
				WidthRequest = Device.OnIdiom(phone: 20, tablet: 40),
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(0),
			};
			deleteButton.SetBinding(ImageButton.CommandProperty, new Binding("ShowDeleteProjectCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ProjectsViewModel))));
			deleteButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
			buttonStack.Children.Add(deleteButton);
			grid.Children.Add(buttonStack);

			return grid;
		}
	}
}

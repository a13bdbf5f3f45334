/*
 * Builds the card shown for each project: a dark grid with the name, a completion line with a
 * checkmark, a view button, and an edit/delete column laid over the right edge. The name,
 * completion and checkmark bindings read the card's own binding context, the project item. The
 * three command bindings instead look up the nearest ancestor whose binding context is a
 * ProjectsViewModel, and each passes the item itself as its parameter. On tablets, sizes, fonts
 * and margins are about double the phone values.
 */
using Renvevik.App.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Pages {
	public partial class ProjectsPage : Xamarin.Forms.ContentPage {
		/// <summary>
		/// Creates a new grid and new children on every call, so no control is shared between
		/// cards.
		/// </summary>
		object LoadDataTemplate() {
			// Three auto-height rows hold the name, the completion line and the button. The single
			// star column gives each of them the full card width.
			var grid = new Grid
			{
				Margin = new Thickness(0, 0, 0, Device.Idiom == TargetIdiom.Tablet ? 20 : 10),
				Padding = Device.Idiom == TargetIdiom.Tablet ? 10 : 5,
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

			var nameLabel = new Label
			{
				TextColor = Color.White,
				Padding = Device.Idiom == TargetIdiom.Tablet ? new Thickness(0, 10) : new Thickness(0, 5),
				VerticalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.Center,
				FontSize = Device.Idiom == TargetIdiom.Tablet ? 50 : 26,
				FontFamily = (OnPlatform<string>)Application.Current.Resources["Knockout"],
				Margin = Device.Idiom == TargetIdiom.Tablet ? new Thickness(80, 20, 80, 0) : new Thickness(40, 10, 40, 0),
				LineBreakMode = LineBreakMode.WordWrap,
			};
			nameLabel.SetBinding(Label.TextProperty, "Name");
			// Lets the item decorate the name, for example with a strikethrough, without changing
			// this code.
			nameLabel.SetBinding(Label.TextDecorationsProperty, "TextDecoration");
			// With no Grid.SetRow call, the label stays in row 0.
			grid.Children.Add(nameLabel);

			var completedStack = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center,
			};
			Grid.SetRow(completedStack, 1);

			var completedLabel = new Label
			{
				FontSize = Device.Idiom == TargetIdiom.Tablet ? 30 : 16,
				TextColor = Color.White,

				VerticalOptions = LayoutOptions.Center,
			};

			completedLabel.SetBinding(Label.TextProperty, "CompletedText");
			completedStack.Children.Add(completedLabel);

			var completedImage = new Image
			{
				Source = "icon_schedule_checkmark.png",
				HeightRequest = Device.Idiom == TargetIdiom.Tablet ? 40 : 20,
				WidthRequest = Device.Idiom == TargetIdiom.Tablet ? 40 : 20,
				VerticalOptions = LayoutOptions.Center
			};

			// Only the checkmark depends on Completed. The CompletedText label is shown in every
			// state.
			completedImage.SetBinding(Image.IsVisibleProperty, "Completed");
			completedStack.Children.Add(completedImage);
			grid.Children.Add(completedStack);

			var viewProjectButton = new Button
			{
				Text = "VIEW PROJECT",
				TextColor = Color.White,
				FontSize = Device.Idiom == TargetIdiom.Tablet ? 24 : 13,
				BackgroundColor = (Color)Application.Current.Resources["CustomOrange"],
				WidthRequest = Device.Idiom == TargetIdiom.Tablet ? 600 : 300,
				HeightRequest = Device.Idiom == TargetIdiom.Tablet ? 90 : 50,
				Margin = Device.Idiom == TargetIdiom.Tablet ? new Thickness(40, 40, 40, 30) : new Thickness(20, 20, 20, 15),
				HorizontalOptions = LayoutOptions.Center,
				FontFamily = (OnPlatform<string>)Application.Current.Resources["SourceSansProBold"],
				CornerRadius = Device.Idiom == TargetIdiom.Tablet ? 45 : 25
			};
			Grid.SetRow(viewProjectButton, 2);
			// The command comes from the first ancestor whose BindingContext is a
			// ProjectsViewModel, not from the item. If no such ancestor exists, the binding has no
			// source.
			viewProjectButton.SetBinding(Button.CommandProperty, new Binding("ViewProjectCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProjectsViewModel))));
			// The "." path passes the whole project item, so the view model knows which card was
			// tapped.
			viewProjectButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
			grid.Children.Add(viewProjectButton);

			var buttonStack = new StackLayout
			{
				VerticalOptions = LayoutOptions.Start,
				Orientation = StackOrientation.Vertical,
				Margin = Device.Idiom == TargetIdiom.Tablet ? new Thickness(0, 20, 20, 0) : new Thickness(0, 10, 10, 0),
				HorizontalOptions = LayoutOptions.End,
				Spacing = Device.Idiom == TargetIdiom.Tablet ? 60 : 30,
			};
			// The stack spans all three rows and is added last, so it is drawn over the other
			// children. Its Start and End options pin it to the top-right corner instead of giving
			// it its own column.
			Grid.SetRowSpan(buttonStack, 3);

			var editButton = new ImageButton
			{
				StyleId = "EditButton",
				Source = "icon_goals_edit.png",
				BackgroundColor = Color.Transparent,
				HeightRequest = Device.Idiom == TargetIdiom.Tablet ? 40 : 20,
				WidthRequest = Device.Idiom == TargetIdiom.Tablet ? 40 : 20,
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(0),
			};
			// Uses the same ancestor lookup as the view button, with the item as parameter.
			editButton.SetBinding(ImageButton.CommandProperty, new Binding("ShowEditProjectCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProjectsViewModel))));
			editButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
			buttonStack.Children.Add(editButton);

			var deleteButton = new ImageButton
			{
				StyleId = "DeleteButton",
				Source = "icon_goals_delete.png",
				BackgroundColor = Color.Transparent,
				HeightRequest = Device.Idiom == TargetIdiom.Tablet ? 40 : 20,
				WidthRequest = Device.Idiom == TargetIdiom.Tablet ? 40 : 20,
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(0),
			};
			// Delete follows the same pattern, so both icons act on the item that owns this card.
			deleteButton.SetBinding(ImageButton.CommandProperty, new Binding("ShowDeleteProjectCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ProjectsViewModel))));
			deleteButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
			buttonStack.Children.Add(deleteButton);
			grid.Children.Add(buttonStack);

			return grid;
		}
	}
}

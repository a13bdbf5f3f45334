/*
 * Builds, in code, one social-platform card for a data template: a single-column Grid of seven
 * rows whose children are bound by property-name strings to the item's binding context. Idiom
 * picks phone or tablet sizes for every dimension, Rows turns a comma-separated height list into
 * row definitions, and Resource pulls fonts, colours and a converter from the application's
 * resource dictionary. Several elements share the IsConnected binding, so one flag decides which
 * of the metric, change, insights, connect and disconnect parts appear.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Pages
{
	public partial class SocialPage : ContentPage
	{
		private sealed partial class SocialItemTemplate
		{
			/// <summary>
			/// Returns a new Grid on each call, so every templated item gets its own element tree.
			/// Binding paths are plain strings and are not checked at compile time.
			/// </summary>
			internal object LoadDataTemplate()
			{
				// Seven fixed rows give phone heights 45+35+45+20+50+45+30 = 270 plus 2×10
				// padding, a 290-unit card, and tablet heights 400 plus 2×20, a 440-unit card.
				// RowSpacing 0 keeps those sums exact.
				var grid = new Grid
				{
					Padding = Idiom(new Thickness(10), new Thickness(20)),
					Margin = new Thickness(0),
					BackgroundColor = Color.FromRgb(39, 39, 51),
					RowSpacing = 0,
					RowDefinitions = Rows(Idiom("45,35,45,20,50,45,30", "60,50,60,30,90,65,45"))
				};

				var platformImage = new Image
				{
					HeightRequest = Idiom(35d, 50d),
					HorizontalOptions = LayoutOptions.Center
				};
				platformImage.SetBinding(Image.SourceProperty, "ImageSource");
				// The Add overload takes column then row, so this is column 0, row 0. Every child
				// below uses column 0.
				grid.Children.Add(platformImage, 0, 0);

				var platformLabel = new Label
				{
					TextTransform = TextTransform.Uppercase,
					FontSize = Idiom(12d, 22d),
					FontAttributes = FontAttributes.Bold,
					TextColor = Color.FromRgb(153, 153, 153),
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Margin = Idiom(new Thickness(0, 5, 0, 10), new Thickness(0, 10, 0, 20))
				};
				platformLabel.SetBinding(Label.TextProperty, "Platform");
				grid.Children.Add(platformLabel, 0, 1);

				var currentLabel = new Label
				{
					FontAttributes = FontAttributes.Bold,
					FontSize = Idiom(30d, 56d),
					TextColor = Color.White,
					FontFamily = Resource<string>("Knockout"),
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.End,
					Margin = Idiom(new Thickness(0, 0, 0, 5), new Thickness(0, 0, 0, 10)),
					Padding = new Thickness(0)
				};
				currentLabel.SetBinding(Label.TextProperty, "CurrentText");
				grid.Children.Add(currentLabel, 0, 2);

				var metricLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Margin = new Thickness(0),
					Padding = new Thickness(0),
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Start
				};
				// Hides the whole user-icon and metric row together when IsConnected is false.
				metricLayout.SetBinding(VisualElement.IsVisibleProperty, "IsConnected");

				var userImage = new Image
				{
					Source = ImageSource.FromFile("user.png"),
					HeightRequest = Idiom(15d, 30d),
					VerticalOptions = LayoutOptions.Center
				};
				metricLayout.Children.Add(userImage);

				var metricLabel = new Label
				{
					FontFamily = Resource<string>("Knockout"),
					FontSize = Idiom(13d, 24d),
					TextColor = Color.FromRgb(153, 153, 153),
					VerticalOptions = LayoutOptions.Center
				};
				metricLabel.SetBinding(Label.TextProperty, "Metric");
				metricLayout.Children.Add(metricLabel);
				grid.Children.Add(metricLayout, 0, 3);

				var changeLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					VerticalOptions = LayoutOptions.Start,
					HorizontalOptions = LayoutOptions.Center,
					Margin = Idiom(new Thickness(0, 10, 0, 25), new Thickness(0, 20, 0, 50))
				};
				changeLayout.SetBinding(VisualElement.IsVisibleProperty, "IsConnected");

				var changeImage = new Image
				{
					HeightRequest = Idiom(15d, 30d),
					VerticalOptions = LayoutOptions.Center
				};
				changeImage.SetBinding(Image.SourceProperty, "ChangeImage");
				// The arrow image is rotated by a bound value, so one image source can point in
				// different directions.
				changeImage.SetBinding(VisualElement.RotationProperty, "ChangeImageRotation");
				changeLayout.Children.Add(changeImage);

				var changeLabel = new Label
				{
					FontFamily = Resource<string>("SourceSansPro"),
					FontSize = Idiom(12d, 22d),
					TextColor = Color.White,
					VerticalOptions = LayoutOptions.Center
				};
				changeLabel.SetBinding(Label.TextProperty, "ChangeText");
				changeLayout.Children.Add(changeLabel);
				grid.Children.Add(changeLayout, 0, 4);

				var insightsButton = new Button
				{
					Text = "VIEW INSIGHTS",
					FontSize = Idiom(13d, 24d),
					BackgroundColor = Resource<Color>("CustomOrange"),
					TextColor = Color.White,
					HeightRequest = Idiom(30d, 50d),
					CornerRadius = Idiom(20, 30),
					Margin = Idiom(new Thickness(15, 5, 15, 0), new Thickness(30, 10, 30, 0))
				};
				insightsButton.SetBinding(VisualElement.IsVisibleProperty, "IsConnected");
				insightsButton.SetBinding(Button.CommandProperty, "ViewInsightsCommand");
				grid.Children.Add(insightsButton, 0, 5);

				// Shares row 5 with the insights button. It is shown or hidden by IsConnected
				// passed through the InverseBoolConverter resource, while the insights button
				// takes IsConnected as it is.
				var connectButton = new Button
				{
					Text = "CONNECT",
					FontSize = Idiom(13d, 24d),
					BackgroundColor = Color.Transparent,
					TextColor = Color.White,
					HeightRequest = Idiom(30d, 50d),
					CornerRadius = Idiom(20, 30),
					Margin = Idiom(new Thickness(15, 5, 15, 0), new Thickness(30, 10, 30, 0)),
					BorderColor = Color.White,
					BorderWidth = 1
				};
				connectButton.SetBinding(VisualElement.IsVisibleProperty, "IsConnected", converter: Resource<IValueConverter>("InverseBoolConverter"));
				connectButton.SetBinding(Button.CommandProperty, "ConnectCommand");
				grid.Children.Add(connectButton, 0, 5);

				var disconnectLabel = new Label
				{
					BackgroundColor = Color.Transparent,
					TextColor = Color.FromRgb(153, 153, 153),
					FontSize = Idiom(12d, 22d),
					TextDecorations = TextDecorations.Underline,
					TextTransform = TextTransform.None,
					HorizontalOptions = LayoutOptions.Center,
					Margin = Idiom(new Thickness(10, 10, 10, 0), new Thickness(10, 10, 10, 0)),
					Padding = Idiom(new Thickness(3), new Thickness(6)),
					Text = "Disconnect"
				};
				disconnectLabel.SetBinding(VisualElement.IsVisibleProperty, "IsConnected");
				// The disconnect command is bound on the tap recognizer itself, because a Label
				// has no Command property.
				var disconnectTap = new TapGestureRecognizer();
				disconnectTap.SetBinding(TapGestureRecognizer.CommandProperty, "DisconnectCommand");
				disconnectLabel.GestureRecognizers.Add(disconnectTap);
				grid.Children.Add(disconnectLabel, 0, 6);

				return grid;
			}

			/// <summary>
			/// Builds an OnIdiom and converts it to T at return, so the phone or tablet value is
			/// fixed when the template is built.
			/// </summary>
			private static T Idiom<T>(T phone, T tablet)
			{
				return new OnIdiom<T> { Phone = phone, Tablet = tablet };
			}

			/// <summary>
			/// Uses the XAML type converter, so "45,35" yields two rows of absolute height 45 and
			/// 35. The string must parse, or the conversion fails.
			/// </summary>
			private static RowDefinitionCollection Rows(string heights)
			{
				return (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString(heights);
			}

			/// <summary>
			/// Expects an existing key in the application resources. An OnPlatform value is
			/// converted to the current platform's T. Any other value is cast directly, so a stored
			/// type other than T throws InvalidCastException.
			/// </summary>
			private static T Resource<T>(string key)
			{
				var value = Application.Current.Resources[key];
				return value is OnPlatform<T> onPlatform ? onPlatform : (T)value;
			}
		}
	}
}

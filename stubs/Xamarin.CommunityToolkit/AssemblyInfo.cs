// Stands in for Xamarin.CommunityToolkit (not served here): the toolkit XAML namespace the app's XAML uses through the xct prefix.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Converters")]

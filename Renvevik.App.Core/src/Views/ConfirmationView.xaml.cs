/*
 * Shows a popup with a title and a message, rendered as plain text or HTML, and returns true when
 * OK is pressed or false on cancel. An optional link is shown only when non-blank, and tapping it
 * opens it through the system launcher.
 */
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmationView : Popup<bool>
    {
        string _Link;
        public ConfirmationView(string title, string message, string okText = "OK", int height = 200, bool isHtml = false, string link = null)
        {
            InitializeComponent();

            // Keeps the popup's current width but caps it at the main display's width; the height
            // comes from the caller.
            Size = new Size(Math.Min(Size.Width, DeviceDisplay.MainDisplayInfo.Width), height);
            Title.Text = title;
            Message.Text = message;
            Message.TextType = isHtml ? TextType.Html : TextType.Text;
            OKButton.Text = okText;

            if (!string.IsNullOrWhiteSpace(link))
            {
                Link.Text = link;
                // Kept in a field so the tap handler can open the link later.
                _Link = link;
            }
            else
            {
                Link.IsVisible = false;
            }
        }

        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            // The value passed to Dismiss becomes the popup's bool result.
            Dismiss(false);
        }

        private void OkButton_Clicked(object sender, EventArgs e)
        {
            Dismiss(true);
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // A null or relative link fails TryCreate, so the tap then does nothing.
            if (Uri.TryCreate(_Link, UriKind.Absolute, out Uri uri))
            {
                await Launcher.OpenAsync(uri);
            }
        }
    }
}

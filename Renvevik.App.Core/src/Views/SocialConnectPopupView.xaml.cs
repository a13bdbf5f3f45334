/*
 * Shows a popup that asks for one text value, labels itself from the given parameters, and returns
 * the entered text on OK or null on cancel.
 */
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Renvevik.App.Core.ViewModels;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialConnectPopupView : Popup<string>
    {
        public SocialConnectPopupView( SocialConnectInputParams viewModel )
        {
            InitializeComponent();

            // Caps the width at the main display's width while keeping the current height.
            this.Size = new Xamarin.Forms.Size( Math.Min( this.Size.Width, DeviceDisplay.MainDisplayInfo.Width ), this.Size.Height );

            // For an InputName of "username", this reads "ENTER YOUR USERNAME TO CONNECT TO".
            Title.Text = "ENTER YOUR " + viewModel.InputName.ToUpper() + " TO CONNECT TO";
            InputLabel.Text = viewModel.InputName.ToUpper();
            Input.Placeholder = "Enter your " + viewModel.InputName;
            HintText.Text = viewModel.HintText;
            UrlFragment.Text = viewModel.UrlFragment;
        }

        private void CancelButton_Clicked( object sender, EventArgs e )
        {
            // A null result tells the caller the user cancelled.
            Dismiss( null );
        }

        private void OkButton_Clicked( object sender, EventArgs e )
        {
            Dismiss( Input.Text );
        }
    }
}

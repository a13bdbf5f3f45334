/*
 * A popup that asks the user to pick one Facebook page from a supplied list and returns that
 * account as its result. The constructor fills the prompt and the picker. OK dismisses with the
 * picked account, and Cancel dismisses with null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Renvevik.App.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialSelectAccountView : Popup<FacebookUserAccount>
    {
        public SocialSelectAccountView(ArtistType artistType, SocialInsightsPlatform platform, List<FacebookUserAccount> accounts)
        {
            InitializeComponent();

            // Caps the popup width at the main display's width and leaves the height as set.
            this.Size = new Size(Math.Min(this.Size.Width, DeviceDisplay.MainDisplayInfo.Width), this.Size.Height);

            Title.Text =
                $"Please select the {(platform == SocialInsightsPlatform.Facebook ? "page you want to connect to" : "Facebook page your Instagram account is linked to")}";
            BandLabel.IsVisible = artistType == ArtistType.Band;

            // OrderBy builds a sorted copy, so the caller's list keeps its order.
            AccountPicker.ItemsSource =
                accounts.OrderBy(a => a.Name).ToList();
            AccountPicker.ItemDisplayBinding = new Binding("Name");
        }

        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            Dismiss(null);
        }

        private void OkButton_Clicked(object sender, EventArgs e)
        {
            // If nothing is picked, SelectedItem is null, so OK then returns null just as Cancel
            // does.
            var account = (FacebookUserAccount)AccountPicker.SelectedItem;
            Dismiss(account);
        }
    }
}

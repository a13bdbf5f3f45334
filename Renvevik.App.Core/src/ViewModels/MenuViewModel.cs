/*
 * Builds the side menu for the signed-in user and runs what each menu entry does. Which entries
 * appear depends on the current artist's type and on how many artists the user has. The list is
 * rebuilt when the view model initializes and again whenever a DefaultArtistChangedMessage
 * arrives. Entries and the standalone commands all go through MenuItemSelectedCommand, which fires
 * SelectedAction and then hands the item a navigation bundle tagged with Source "Menu". Switching
 * profile changes the current artist, saves it as the default, asks the artist service to publish
 * the change and then returns to Home.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Plugin.Email;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Common;
using static Renvevik.App.Core.Common.Settings;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;
using MenuItem = Renvevik.App.Core.Models.MenuItem;
using MvvmCross;

namespace Renvevik.App.Core.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {
        private ObservableCollection<MenuItem> _MenuItems;
        public ObservableCollection<MenuItem> MenuItems
        {
            get { return _MenuItems; }
            set { SetProperty(ref _MenuItems, value); }
        }

        /// <summary>
        /// Kept in a field because an MvvmCross messenger subscription lasts only as long as its
        /// token is referenced.
        /// </summary>
        private readonly MvxSubscriptionToken _DefaultArtistChangedToken;

        public Action SelectedAction { get; set; }

        public MenuViewModel(IMvxMessenger messenger)
        {
            // Created here, before any load, so that LoadMenuItems can always clear and refill the
            // same bound collection.
            MenuItems = new ObservableCollection<MenuItem>();

            _DefaultArtistChangedToken = messenger.Subscribe<DefaultArtistChangedMessage>(OnDefaultArtistChangedMessage);

        }

        public override async Task Initialize()
        {
            await base.Initialize();

            LoadUserDetails();
            LoadMenuItems();
        }

        /// <summary>
        /// User details are reloaded before the menu so that any header bound to them matches the
        /// newly selected artist.
        /// </summary>
        private void OnDefaultArtistChangedMessage(DefaultArtistChangedMessage obj)
        {
            LoadUserDetails();
            LoadMenuItems();
        }

        protected void LoadMenuItems()
        {
            // Clearing first means a reload replaces the entries instead of appending a second
            // copy.
            MenuItems.Clear();

            MenuItems.Add(new MenuItem { Text = "Home", ViewModelType = typeof(HomeViewModel) });

            // For example, a band user with two artists gets six entries (Home, Band Members,
            // Settings, Switch Profile, Our Partners, Delete Account), while a solo user with one
            // artist gets four.
            if (UserProfile.Instance.User.CurrentArtist.ArtistType == Common.Enums.ArtistType.Band)
            {
                MenuItems.Add(new MenuItem { Text = "Band Members", ViewModelType = typeof(MembersViewModel) });
            }

            MenuItems.Add(new MenuItem { Text = "Settings", ViewModelType = typeof(SettingsViewModel) });

            // Switching is only offered when there is at least one other artist to choose.
            if (UserProfile.Instance.User.Artists.Count > 1)
            {
                MenuItems.Add(new MenuItem { Text = "Switch Profile", Command = SwitchProfileCommand });
            }

            MenuItems.Add(new MenuItem { Text = "Our Partners", Command = OurPartnersCommand });

            MenuItems.Add(new MenuItem { Text = "Delete Account", ViewModelType = typeof(DeleteAccountViewModel) });


        }

        #region MenuItemSelectedCommand
        private MvxCommand<MenuItem> _MenuItemSelectedCommand;
        public IMvxCommand MenuItemSelectedCommand
        {
            get
            {
                // Built once on first read and cached, so every entry and wrapper command shares
                // the same command instance.
                _MenuItemSelectedCommand = _MenuItemSelectedCommand ?? new MvxCommand<MenuItem>(async (item) =>
                {
                    try
                    {
                        // Every navigation started from the menu carries Source "Menu", which
                        // target view models can read from the bundle.
                        IMvxBundle bundle = new MvxBundle();
                        bundle.Data.Add("Source", "Menu");

                        // SelectedAction runs before the item acts, so the view can react to the
                        // choice before navigation starts.
                        SelectedAction?.Invoke();

                        // The item decides whether to navigate to its ViewModelType or run its
                        // Command, using the navigation service and bundle passed to it.
                        await item.Action(NavigationService, bundle);
                    }
                    catch (Exception)
                    {
                        throw;
                    }

                });

                return _MenuItemSelectedCommand;
            }
        }
        #endregion

        public ICommand AddProfileCommand
        {
            get
            {
                // Each read of the property builds a new item and a new command. Both go through
                // MenuItemSelectedCommand, so SelectedAction still fires.
                var item = new MenuItem { Text = "Add Profile", ViewModelType = typeof(ProfileSetupViewModel) };
                return new MvxCommand(() => MenuItemSelectedCommand.Execute(item));
            }
        }

        public ICommand EditProfileCommand
        {
            get
            {
                // The artist ID is captured when the getter runs, so a command read before a
                // profile switch still carries the earlier artist's ID.
                var item = new MenuItem<string> {Text = "Edit Profile", ViewModelType = typeof(ProfileSetupViewModel), CommandArguments = UserProfile.Instance.User.CurrentArtist.ID };
                return new MvxCommand(() => MenuItemSelectedCommand.Execute(item));
            }
        }

        public ICommand ProfileSetupCommand
        {
            get { return new MvxCommand(() => NavigationService.Navigate<ProfileSetupViewModel>()); }
        }

        public ICommand FeedbackCommand
        {
            get
            {
                return new MvxCommand(() => {
                    try
                    {
                        // Resolving happens inside the try, so a missing email task or device
                        // service also ends in the alert below.
                        var email = MvvmCross.Mvx.IoCProvider.Resolve<IMvxComposeEmailTask>();

                        var versionService = MvvmCross.Mvx.IoCProvider.Resolve<IVersionService>();
                        var deviceInfo = MvvmCross.Mvx.IoCProvider.Resolve<Cheesebaron.MvxPlugins.DeviceInfo.IDeviceInfo>();
                        // An HTML footer with user name, artist name, app version and device
                        // details is appended to the message body.
                        var appInfo = $"<br /><br />------<br />Info for the Renvevik team:<br />Name: {Username}<br />Artist/BandName: {ArtistName}<br />App Version: {versionService.GetVersionNumber()}<br />Device: {deviceInfo.Manufacturer} {deviceInfo.HardwareVersion}<br />Device Type: {deviceInfo.DeviceType.ToString()}<br />Operating System: {deviceInfo.FirmwareVersion}";


                        // The final true sends the body as HTML, which the br tags in the footer
                        // need.
                        email.ComposeEmail("hello@musicapp.example", null, "Feedback about your app", appInfo, true);
                    }
                    catch
                    {
                        // Any failure, whether resolving services or composing the email, falls
                        // back to this alert.
                        var dialog = MvvmCross.Mvx.IoCProvider.Resolve<ICustomUserDialogs>();
                        dialog.Alert("Do you have an email account configured on this device? You can also email us directly at hello@musicapp.example", "Something went wrong!");
                    }

                });
            }
        }

        public ICommand FAQCommand
        {
            get { return new MvxCommand(() => {
                OpenBrowser(Constants.FAQUrl);
                AnalyticsManager.TrackEvent("FAQ Viewed");

            }); }
        }

        public ICommand OurPartnersCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    OpenBrowser(Constants.OurPartnersUrl);
                    AnalyticsManager.TrackEvent("Our Partners Viewed");
                });
            }
        }

        public ICommand ShareAppCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    Share(Constants.ShareUrl, "I think you'll love this app", "Renvevik - Take charge of your music career");
                    AnalyticsManager.TrackEvent("Share Clicked");
                });
            }
        }

        public ICommand LogoutCommand
        {
            get
            {
                // Logout is wrapped in a menu item so that it follows the same selection path as
                // the list entries.
                var item = new MenuItem { Text = "Logout", Command = base.LogoutCommand }; ;
                return new MvxCommand(() => MenuItemSelectedCommand.Execute(item));
            }
        }

        public ICommand SwitchProfileCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // This is a static Acr.UserDialogs setting, so it also affects every action
                    // sheet shown after this one.
                    ActionSheetConfig.DefaultUseBottomSheet = true;
                    var config = new ActionSheetConfig()
                        .SetTitle("Please select");
                    config.Cancel = new ActionSheetOption("Cancel");

                    foreach (var artist in UserProfile.Instance.User.Artists)
                    {
                        // The artist who is already active is left out, so a user with three
                        // artists sees two options.
                        if (artist != UserProfile.Instance.User.CurrentArtist)
                        {
                            // Each foreach iteration has its own artist variable, so every
                            // option's lambda keeps the artist it was built for.
                            config.Add(artist.DisplayName, () =>
                            {
                                UserProfile.Instance.User.CurrentArtistID = artist.ID;

                                // Stored in user settings so that this artist is still the default
                                // on later launches.
                                UserSettings.DefaultArtistID = artist.ID;

                                var service = MvvmCross.Mvx.IoCProvider.Resolve<IArtistService>();
                                service.PublishDefaultArtistChanged();

                                // Relies on LoadMenuItems always adding an entry whose text is
                                // exactly "Home". First throws if no such entry exists.
                                MenuItemSelectedCommand.Execute(MenuItems.First(m => m.Text == "Home"));
                            }, null);
                        } 
                    }

                    var dlg = UserDialogs.ActionSheet(config);
                });


            }
        }

        

    }
}

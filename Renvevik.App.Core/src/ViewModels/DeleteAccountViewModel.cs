/*
 * Builds a warning text for account deletion and deletes the account once the user confirms.
 * Initialize composes Text from the signed-in user's artists. DeleteAccountCommand asks for
 * confirmation, calls the account service under a loading indicator, then logs out. Connection
 * failures get specific messages, and any other failure, including one from logout, gets a generic
 * alert.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Renvevik.App.Core.ViewModels
{
    public class DeleteAccountViewModel : BaseViewModel
    {

        private readonly IAccountService _AccountService;

        private string _Text;
        public string Text
        {
            get => _Text;
            set => SetProperty(ref _Text, value);
        }

        public DeleteAccountViewModel(IAccountService accountService)
        {
            _AccountService = accountService;
        }

        /// <summary>
        /// Starts with the base sentence and appends one note for each condition that holds: one if
        /// any artist is a band with at least one member, and one if any artist has an active
        /// subscription. With neither, Text is just the first sentence.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            var sbText = new StringBuilder();
            var user = UserProfile.Instance.User;
            sbText.Append(
                "Click the button below to delete your account.");
            if (user.Artists.FirstOrDefault(a =>
                a.ArtistType == Common.Enums.ArtistType.Band &&
                a.Members.Any()) != null)
            {
                sbText.Append(
                    "<br />**Any band members you share a profile with will still be able to access the data in that profile.");
            }
            if (user.Artists.FirstOrDefault(a =>
                a.HasActiveSubscription) != null)
            {
                sbText.Append(
                    "<br />**You will need to ensure that you have deleted your payment subscription/s as a separate step.");
            }
            Text = sbText.ToString();
        }

        public ICommand DeleteAccountCommand
        {
            get
            {
                return new MvxAsyncCommand(async () =>
                {
                    var userDialogs = Mvx.IoCProvider.Resolve<ICustomUserDialogs>();
                    try
                    {
                        bool ok = await userDialogs.ConfirmAsync(
                            message: "Once deleted, you will not be able to recover your account!",
                            title: "Are you sure?");
                        if (ok)
                        {
                            // The loading indicator is disposed when DeleteAccount finishes or
                            // throws, so it is gone before Logout runs or an error message shows.
                            using (userDialogs.Loading("Deleting account..."))
                            {
                                await _AccountService.DeleteAccount();
                            }
                            await Logout();
                        }
                    }
                    catch (OfflineException)
                    {
                        // The offline and unreachable-host clauses come before the general
                        // Exception clause, because C# requires the more specific clauses first.
                        // Each one gives the user a reason and a hint to retry.
                        ReportError("It looks like you're currently offline, please connect to the internet to be able to delete your account");
                    }
                    catch (HostUnreachableException)
                    {
                        ReportError("It looks like we can't connect to the server, please check your connection and try again");
                    }
                    catch(Exception)
                    {
                        Alert("Sorry, something went wrong");
                    }
                });
            }
        }
    }
}

/*
 * Lists the current artist's members and the invitation code to share, and lets the user create a
 * new code. The constructor reads both from UserProfile. AddCommand asks IArtistService for a
 * fresh code and replaces the one shown, and the code's setter keeps HaveInvitationCode, the code
 * text and the expiry date in step.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;
using System.Windows.Input;

namespace Renvevik.App.Core.ViewModels
{
    public class MembersViewModel : BaseViewModel
    {
        private ObservableCollection<Member> _Members;
        private InvitationCode _InvitationCode;
        private bool _HaveInvitationCode;

        public ObservableCollection<Member> Members
        {
            get { return _Members; }
            set { SetProperty(ref _Members, value); }
        }

        /// <summary>
        /// Private, so only this class changes it. The public text, expiry and flag are derived
        /// from it and re-raised in its setter.
        /// </summary>
        private InvitationCode InvitationCode
        {
            get { return _InvitationCode; }
            set
            {
                SetProperty(ref _InvitationCode, value);
                HaveInvitationCode = value != null;
                RaisePropertyChanged(nameof(InvitationCodeText));
                RaisePropertyChanged(nameof(ExpiryDate));
            }
        }

        public string InvitationCodeText => InvitationCode?.Code;

        /// <summary>
        /// Gives DateTime.MinValue when there is no code; otherwise it gives the expiry in local
        /// time.
        /// </summary>
        public DateTime ExpiryDate => InvitationCode != null ? InvitationCode.ExpiryDate.LocalDateTime : DateTime.MinValue;

        public bool HaveInvitationCode
        {
            get { return _HaveInvitationCode; }
            set { SetProperty(ref _HaveInvitationCode, value); }
        }

        public MembersViewModel()
        {
            try
            {
                var artist = UserProfile.Instance.User.CurrentArtist;
                // OrderByDescending on IsMe puts the signed-in user first, because true sorts
                // after false.
                Members = new ObservableCollection<Member>(artist.Members.OrderByDescending(m => m.IsMe));

                // Picks the unexpired code with the latest expiry. The result is null when every
                // code has expired or there are none.
                InvitationCode = artist.InvitationCodes.Where(i => i.ExpiryDate > DateTimeOffset.Now).OrderByDescending(i => i.ExpiryDate).FirstOrDefault();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void Prepare()
        {
            base.Prepare();
        }

        public override Task Initialize()
        {
            return base.Initialize();
        }

        public ICommand AddCommand
        {
            get
            {
                return new MvxAsyncCommand(
                    async (CancellationToken arg) =>
                    {
                        try
                        {
                            IArtistService artistService = Mvx.IoCProvider.Resolve<IArtistService>();
                            InvitationCode invitationCode = await artistService.CreateInvitationCode(UserProfile.Instance.User.CurrentArtist.ID);
                            // The new code replaces whichever one was shown, even one that had not
                            // expired.
                            InvitationCode = invitationCode;

                            AnalyticsManager.TrackEvent("Invitation Code Created");
                        }
                        catch (OfflineException)
                        {
                            ReportError("It looks like you're currently offline, please connect to the internet to be able to create an invitation code");
                        }
                        catch (HostUnreachableException)
                        {
                            ReportError("It looks like we can't connect to the server, please check your connection and try again");
                        }
                    }
                );
            }
        }
    }
}

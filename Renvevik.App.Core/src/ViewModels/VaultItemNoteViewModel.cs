/*
 * Shows a text note vault item: it loads the resource through the base class and then copies the
 * note text, and it reloads user details after Prepare whenever an ID or ClientID is supplied.
 */
using Renvevik.App.Core.Models;
using Renvevik.App.Core.NavigationModels;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace Renvevik.App.Core.ViewModels
{
	public class VaultItemNoteViewModel
        : VaultItemViewModel
    {

        #region Public Properties

        private string _Text;
        public string Text
        {
            get { return _Text; }
            set { SetProperty(ref _Text, value); }
        }

        #endregion Public Properties


        public VaultItemNoteViewModel(IMvxMessenger messenger) : base(messenger)
        {}

        public VaultItemNoteViewModel(Resource resource, System.Windows.Input.ICommand deleteCommand) : base(resource, deleteCommand)
        { }

        public override void Prepare(VaultItemViewModelNavigation parameter)
        {
            base.Prepare(parameter);
            if (!string.IsNullOrWhiteSpace(parameter?.ID) || !string.IsNullOrWhiteSpace(parameter?.ClientID))
            {
                // Refresh permissions
                LoadUserDetails();
            }

        }
        protected override void LoadItem(Resource resource)
        {
            base.LoadItem(resource);

            // Because the base class calls this override from its constructor and from its
            // resources-updated handler, Text is refreshed on every reload.
            Text = resource.Text;
        }
    }
}

/*
 * Home screen model that loads the user's details and owns a menu view model built through the IoC
 * container.
 */
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;

namespace Renvevik.App.Core.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        public MenuViewModel MenuViewModel { get; set; }
        public HomeViewModel()
        {
            MenuViewModel = Mvx.IoCProvider.IoCConstruct<MenuViewModel>();
        }

        /// <summary>
        /// The menu is constructed here rather than navigated to, so its Initialize is awaited by
        /// hand after the user details load.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            LoadUserDetails();

            await MenuViewModel.Initialize();
        }
    }
}

// Stands in for MvvmCross (not served here): navigation between view models, handed to the registered view presenter.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Navigation.EventArguments
{
    public interface IMvxNavigateEventArgs
    {
        IMvxViewModel ViewModel { get; }
        bool Cancel { get; set; }
    }

    public class MvxNavigateEventArgs : EventArgs, IMvxNavigateEventArgs
    {
        public MvxNavigateEventArgs(IMvxViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public IMvxViewModel ViewModel { get; }
        public bool Cancel { get; set; }
    }
}

namespace MvvmCross.Navigation
{
    public delegate void BeforeNavigateEventHandler(object sender, IMvxNavigateEventArgs e);

    public interface IMvxNavigationService
    {
        /// <summary>Raised once the view model exists and before its lifecycle runs; Cancel stops the navigation.</summary>
        event BeforeNavigateEventHandler BeforeNavigate;

        Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel;

        Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>;

        Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);

        // presentationBundle is required here so that Navigate(Type, IMvxBundle) is not ambiguous with the overload above.
        Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle, CancellationToken cancellationToken = default);

        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Each navigation builds the view model through the IoC, raises BeforeNavigate, runs Prepare,
    /// Prepare(parameter), InitFromBundle(bundle) and awaits Initialize, then shows an instance request
    /// (bundle data as its presentation values) through the registered IMvxViewPresenter.
    /// </summary>
    public class MvxNavigationService : IMvxNavigationService
    {
        public event BeforeNavigateEventHandler BeforeNavigate;

        public Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel
        {
            return NavigateCore(typeof(TViewModel), null, presentationBundle);
        }

        public Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>
        {
            return NavigateCore(typeof(TViewModel), viewModel => ((IMvxViewModel<TParameter>)viewModel).Prepare(param), presentationBundle);
        }

        public Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            return NavigateCore(viewModelType, null, presentationBundle);
        }

        public Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle, CancellationToken cancellationToken = default)
        {
            return NavigateCore(viewModelType, viewModel => ((IMvxViewModel<TParameter>)viewModel).Prepare(param), presentationBundle);
        }

        public Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
        {
            return Mvx.IoCProvider.Resolve<IMvxViewPresenter>().Close(viewModel);
        }

        private async Task<bool> NavigateCore(Type viewModelType, Action<IMvxViewModel> prepareWithParameter, IMvxBundle presentationBundle)
        {
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(viewModelType);
            var args = new MvxNavigateEventArgs(viewModel);
            BeforeNavigate?.Invoke(this, args);
            if (args.Cancel)
            {
                return false;
            }

            viewModel.Prepare();
            prepareWithParameter?.Invoke(viewModel);
            (viewModel as MvxViewModel)?.CallInitFromBundle(presentationBundle ?? new MvxBundle());
            viewModel.InitializeTask = viewModel.Initialize();
            await viewModel.InitializeTask;

            var request = new MvxViewModelInstanceRequest(viewModel);
            if (presentationBundle != null)
            {
                request.PresentationValues = new Dictionary<string, string>(presentationBundle.Data);
            }
            await Mvx.IoCProvider.Resolve<IMvxViewPresenter>().Show(request);
            return true;
        }
    }
}

namespace MvvmCross.Views
{
    /// <summary>Shows the view of a request and closes the view of a view model; the host registers one.</summary>
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> Close(IMvxViewModel viewModel);
    }
}

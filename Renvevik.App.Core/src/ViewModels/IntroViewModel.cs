/*
 * Drives the intro screen: four fixed slide texts, navigation to login or signup, and a pricing
 * dialog. The dialog's view model is built and initialized here, then handed to the view through a
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Common;

namespace Renvevik.App.Core.ViewModels
{
    public class IntroViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by the view to display the pricing dialog. If it is unset, ShowPricing still builds
        /// and initializes the model but shows nothing.
        /// </summary>
        public Action<DialogPricingViewModel> ShowPricingCommandAction { get; set; }

        public ICommand LoginCommand => new MvxCommand(() => NavigationService.Navigate<LoginViewModel>());

        public ICommand SignupCommand => new MvxCommand(() => NavigationService.Navigate<SignupViewModel>());

        public ICommand ShowPricingCommand => new MvxAsyncCommand(ShowPricing);

        private async Task ShowPricing()
        {
            var model = new DialogPricingViewModel();
            await model.Initialize();
            ShowPricingCommandAction?.Invoke(model);
        }

        private List<SlideTextViewModel> _SlideTextViewModels;

        public List<SlideTextViewModel> SlideTextViewModels
        {
            get { return _SlideTextViewModels; }
            set { SetProperty(ref _SlideTextViewModels, value); }
        }

        /// <summary>
        /// Holds a single slide caption. The text constructor writes the field directly, raising no
        /// change notification.
        /// </summary>
        public class SlideTextViewModel : MvxViewModel
        {
            private string _Text;

            public string Text
            {
                get { return _Text; }
                set { SetProperty(ref _Text, value); }
            }

            public SlideTextViewModel() { }

            public SlideTextViewModel(string text)
            {
                _Text = text;
            }
        }

        /// <summary>
        /// The slides appear in this list order.
        /// </summary>
        public IntroViewModel()
        {
            _SlideTextViewModels = new List<SlideTextViewModel>();
            _SlideTextViewModels.Add(new SlideTextViewModel("Set your goals and track your progress"));
            _SlideTextViewModels.Add(new SlideTextViewModel("Organise your workload and increase your productivity"));
            _SlideTextViewModels.Add(new SlideTextViewModel("Manage your budget and spending"));
            _SlideTextViewModels.Add(new SlideTextViewModel("Keep track of your upcoming events"));
        }
    }
}

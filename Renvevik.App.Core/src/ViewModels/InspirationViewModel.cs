/*
 * Fetches one random quote when initialized, formats it for display, and turns connectivity or
 * other failures into user messages. QuoteLoaded starts false and is set only after the attempt
 * ends.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Services;
using HttpRequestException = System.Net.Http.HttpRequestException;
using Acr.UserDialogs;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Renvevik.App.Core.Models;

namespace Renvevik.App.Core.ViewModels
{
    public class InspirationViewModel : BaseViewModel
    {
        private readonly IAppMessageService _AppMessageService;
        private string _Text;
        private string _Author;
        private bool _QuoteLoaded;

        public InspirationViewModel(IAppMessageService appMessageService)
        {
            _AppMessageService = appMessageService;

            QuoteLoaded = false;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            try
            {
                // Fake delay to allow animation to play
                await Task.Delay(2000);

                Quote quote = await _AppMessageService.GetRandomQuote();
                // The text is wrapped in double quotes, and the author gets a leading "- ".
                Text = "\"" + quote.Text + "\"";
                Author = "- " + quote.Author;

                // The view is recorded as an analytics event only once a quote has arrived.
                IAnalyticsManager manager = Mvx.IoCProvider.Resolve<IAnalyticsManager>();
                manager.TrackEvent("Quote viewed");
            }
            catch (OfflineException)
            {
                ReportError("It looks like you're currently offline, please connect to the internet to load an inspirational quote");
            }
            catch (HostUnreachableException)
            {
                ReportError("It looks like we can't connect to the server, please check your connection and try again");
            }
            catch (System.Exception)
            {
                ReportError("Sorry, something went wrong! Please try again.");
            }

            // Reached after success or any caught failure, so QuoteLoaded turns true either way.
            QuoteLoaded = true;
        }

        public string Text
        {
            get => _Text;
            set => SetProperty(ref _Text, value);
        }

        public string Author
        {
            get => _Author;
            set => SetProperty(ref _Author, value);
        }

        public bool QuoteLoaded
        {
            get => _QuoteLoaded;
            set => SetProperty(ref _QuoteLoaded, value);
        }
    }
}

/*
 * Supplies display text: a random quote and a welcome message asynchronously, plus synchronous
 * greeting, header, message and task-completed strings chosen by first name or by enum value.
 */
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Services
{
    public interface IAppMessageService
    {
        Task<Quote> GetRandomQuote();
        string GetGreeting(string firstName);
        Task<string> GetWelcomeMessage();
        string GetAppHeaderText(AppPageHeaderTypes appPageHeaderType);
        string GetAppMessage(AppMessageType appMessageType);
        string GetTaskCompletedMessage();
    }
}

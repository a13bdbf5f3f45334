/*
 * Carries a title and message for an alert. A subclass adds a token string alongside them.
 */
namespace Renvevik.App.Core.NavigationModels
{
    public class AlertViewModelNavigation
    {
        public string Title { get; set; }
        public string Message { get; set; }

        public AlertViewModelNavigation()
        {
        }

        public AlertViewModelNavigation(string title, string message)
        {
            Title = title;
            Message = message;
        }
    }

    public class AlertLogoutViewModelNavigation : AlertViewModelNavigation
    {
        public string Token { get; set; }

        public AlertLogoutViewModelNavigation() : base()
        {
        }

        /// <summary>
        /// Title and message go through the base constructor, and only Token is set here.
        /// </summary>
        public AlertLogoutViewModelNavigation(string title, string message, string token) : base(title, message)
        {
            Token = token;
        }
    }
}

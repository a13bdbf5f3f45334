/*
 * Carries an image's ID and its data as a string. Both are set through properties after
 * construction.
 */
namespace Renvevik.App.Core.NavigationModels
{
    public class DisplayImageViewModelNavigation
    {
        public string ID { get; set; }
        public string Data { get; set; }

        public DisplayImageViewModelNavigation()
        {
        }
    }
}

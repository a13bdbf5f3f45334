/*
 * Carries a PDF's ID, its data as a string and a file name. All three are set through properties.
 */
namespace Renvevik.App.Core.NavigationModels
{
    public class DisplayPDFViewModelNavigation
    {
        public string ID { get; set; }
        public string Data { get; set; }
        public string Filename { get; set; }

        public DisplayPDFViewModelNavigation()
        {
        }
    }
}

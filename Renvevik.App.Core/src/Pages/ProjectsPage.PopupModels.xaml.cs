/*
 * Declares two plain settable value holders beside an empty part of ProjectsPage.
 */
using Xamarin.Forms;

namespace Renvevik.App.Core.Pages
{
    public partial class ProjectsPage : ContentPage
    {
    }

    public class ProjectNameModel
    {
        public string Name { get; set; }
    }

    public class ProjectDeleteModel
    {
        /// <summary>
        /// Stays false unless a caller sets it.
        /// </summary>
        public bool DeleteTasks { get; set; }
    }
}

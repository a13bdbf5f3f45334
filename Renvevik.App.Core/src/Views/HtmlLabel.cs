/*
 * Declares a Label subclass whose constructor is empty and which adds no members.
 */
using Xamarin.Forms;

namespace Renvevik.App.Core.Views
{
    public class HtmlLabel : Label
    {
        public HtmlLabel()
        {
        }
    }
}

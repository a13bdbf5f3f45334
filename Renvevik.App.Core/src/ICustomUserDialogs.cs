/*
 * Extends Acr.UserDialogs with image dialogs, taking either a named image or a Splat bitmap, plus
 * error and success messages whose timeout defaults to 3000 milliseconds.
 */
using Acr.UserDialogs;
using Splat;
using static Acr.UserDialogs.UserDialogs;

namespace Renvevik.App.Core
{
  public interface ICustomUserDialogs : IUserDialogs
    {
        void ShowImage(string imageName, string message);

        void ShowImage(IBitmap image, string message);

        void ShowError(string message, int timeoutMillis = 3000);
        
        void ShowSuccess(string message, int timeoutMillis = 3000);
    }
}

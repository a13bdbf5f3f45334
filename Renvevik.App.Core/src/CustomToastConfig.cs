/*
 * Extends the Acr.UserDialogs toast settings with a flag for snackbar display, which is on by
 * default.
 */
using Acr.UserDialogs;

namespace Renvevik.App.Core
{
    public class CustomToastConfig : ToastConfig
    {
        public bool UseSnackbar { get; set; }

        public CustomToastConfig(string message, bool useSnackbar = true) : base(message)
        {
            UseSnackbar = useSnackbar;
        }
    }
}

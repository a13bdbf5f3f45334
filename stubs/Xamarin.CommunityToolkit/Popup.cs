// Stands in for Xamarin.CommunityToolkit (not served here): Popup<T>, a view whose Dismiss(result) completes the task its shower awaits.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    [ContentProperty(nameof(Content))]
    public abstract class BasePopup : View
    {
        View _Content;

        public View Content
        {
            get => _Content;
            set
            {
                _Content = value;
                if (value != null)
                {
                    value.Parent = this;
                }
            }
        }

        public Color Color { get; set; }

        [TypeConverter(typeof(SizeTypeConverter))]
        public Size Size { get; set; }

        // Closes the popup as a tap outside it would: the result is default(T).
        public abstract void LightDismiss();
    }

    public abstract class Popup<T> : BasePopup
    {
        readonly TaskCompletionSource<T> _Result = new TaskCompletionSource<T>();

        public Task<T> Result => _Result.Task;

        public void Dismiss(T result)
        {
            _Result.TrySetResult(result);
        }

        public override void LightDismiss()
        {
            Dismiss(default);
        }
    }
}

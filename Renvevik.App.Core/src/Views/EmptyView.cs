/*
 * Builds a centred label above a button and binds both to the view's own bindable properties.
 * Setting Message, ButtonText or ButtonCommand, in markup or by binding, therefore updates the
 * inner controls without any code of its own.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Renvevik.App.Core.Views
{
    /// <summary>
    /// Shown in place of an empty list: a message and a button that runs a command.
    /// </summary>
    public class EmptyView : ContentView
    {
        /// <summary>
        /// Registered with no default value, so each property reads null until it is set.
        /// </summary>
        public static readonly BindableProperty MessageProperty =
            BindableProperty.Create(nameof(Message), typeof(string), typeof(EmptyView));

        public static readonly BindableProperty ButtonTextProperty =
            BindableProperty.Create(nameof(ButtonText), typeof(string), typeof(EmptyView));

        public static readonly BindableProperty ButtonCommandProperty =
            BindableProperty.Create(nameof(ButtonCommand), typeof(ICommand), typeof(EmptyView));

        public EmptyView()
        {
            var messageLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            // With source set to this, these bindings read the view's own properties rather than
            // its BindingContext, so the page's context cannot redirect them.
            messageLabel.SetBinding(Label.TextProperty, new Binding(nameof(Message), source: this));

            var button = new Button();
            button.SetBinding(Button.TextProperty, new Binding(nameof(ButtonText), source: this));
            button.SetBinding(Button.CommandProperty, new Binding(nameof(ButtonCommand), source: this));

            Content = new StackLayout { Children = { messageLabel, button } };
        }

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        public string ButtonText
        {
            get => (string)GetValue(ButtonTextProperty);
            set => SetValue(ButtonTextProperty, value);
        }

        /// <summary>
        /// Setting the command through SetValue lets the inner button's Command binding pick it up.
        /// </summary>
        public ICommand ButtonCommand
        {
            get => (ICommand)GetValue(ButtonCommandProperty);
            set => SetValue(ButtonCommandProperty, value);
        }
    }
}

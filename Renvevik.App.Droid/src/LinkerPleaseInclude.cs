/*
 * Methods whose bodies reference the events, property getters and setters, and constructors that
 * MvvmCross binding reaches by reflection, so the Xamarin linker counts them as used and keeps
 * them in a linked build. Only the references matter. The handlers' effects, such as flipping
 * Checked or incrementing Progress, are not behaviour the app relies on.
 */
using System;
using AndroidX.RecyclerView.Widget;

using Android.App;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;

using MvvmCross.Binding;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Android.Text;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Localization;
using System.Windows.Input;
using System.ComponentModel;
using System.Collections.Specialized;

namespace Renvevik.App.Droid
{
    public class LinkerPleaseInclude
    {
        public void Include(Button button)
        {
            // Subscribing to Click and both reading and writing Text keeps the event and both
            // accessors of the property.
            button.Click += (s, e) => button.Text = $"{button.Text}";
        }

        public void Include(CheckBox checkBox)
        {
            checkBox.CheckedChange += (sender, args) => checkBox.Checked = !checkBox.Checked;
        }

        public void Include(Switch @switch)
        {
            @switch.CheckedChange += (sender, args) => @switch.Checked = !@switch.Checked;
        }

        public void Include(View view)
        {
            view.Click += (s, e) => view.ContentDescription = $"{view.ContentDescription}";
        }

        public void Include(TextView text)
        {
            // Both TextChanged and AfterTextChanged are referenced, along with the Text and Hint
            // getters and setters.
            text.TextChanged += (sender, args) => text.Text = $"{text.Text}";
            text.AfterTextChanged += (sender, args) => text.Text = $"{text.Text}";
            text.Hint = $"{text.Hint}";
        }

        public void Include(CheckedTextView text)
        {
            text.TextChanged += (sender, args) => text.Text = $"{text.Text}";
            text.Hint = $"{text.Hint}";
        }

        public void Include(CompoundButton cb)
        {
            cb.CheckedChange += (sender, args) => cb.Checked = !cb.Checked;
        }

        public void Include(SeekBar sb)
        {
            // Keeps ProgressChanged and both the getter and setter of Progress.
            sb.ProgressChanged += (sender, args) => sb.Progress = sb.Progress + 1;
        }

        public void Include(Activity act)
        {
            act.Title = $"{act.Title}";
        }

        public void Include(ProgressBar progressBar)
        {
            progressBar.Progress = 0;
            progressBar.ProgressDrawable = null;
        }

        public void Include(INotifyCollectionChanged changed)
        {
            changed.CollectionChanged += (s, e) =>
                    {
                        // Reading each property of the event arguments keeps their getters; the
                        // resulting string is discarded.
                        var x = $"{e.Action}{e.NewItems}{e.NewStartingIndex}{e.OldItems}{e.OldStartingIndex}";
                    };
        }

        public void Include(ICommand command)
        {
            // Keeps CanExecuteChanged, CanExecute and Execute of ICommand.
            command.CanExecuteChanged += (s, e) => { if (command.CanExecute(null)) command.Execute(null); };
        }

        public void Include(MvxPropertyInjector injector)
        {
            // Calling the parameterless constructor keeps it; the assignment only overwrites the
            // parameter.
            injector = new MvxPropertyInjector();
        }

        public void Include(INotifyPropertyChanged changed)
        {
            changed.PropertyChanged += (sender, e) => { var propertyName = e.PropertyName; };
        }

        public void Include(MvxTaskBasedBindingContext context)
        {
            context.Dispose();
            // References both Dispose on an existing context and the parameterless constructor.
            new MvxTaskBasedBindingContext().Dispose();
        }

        public void Include(RecyclerView.ViewHolder vh, MvxRecyclerView list)
        {
            vh.ItemView.Click += (sender, args) => {
            };

            vh.ItemView.LongClick += (sender, args) => {
            };

            // Keeps the ItemsSource setter and the Click, LongClick and item view events used by
            // recycler bindings.
            list.ItemsSource = null;
            list.Click += (sender, args) => {
            };
        }
    }

}

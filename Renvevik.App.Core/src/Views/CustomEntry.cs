/*
 * Extends the Xamarin.Forms Entry with bindable properties for the kind of value it takes (text,
 * date, time or list), a command, a list of items with display strings, and a selected item. The
 * class keeps no fields of its own. Each value sits in the bindable property store through
 * GetValue and SetValue, so bindings and styles can set it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace Renvevik.App.Core.Views
{

    public class CustomEntry : Entry
    {

        // enum
        public enum enmEntryType { Text, Date, Time, List } // Entry types..

        #region // Bindable properties

        // EntryType property
        public static readonly BindableProperty EntryTypeProperty = BindableProperty.Create(propertyName: nameof(EntryType), returnType: typeof(enmEntryType), declaringType: typeof(CustomEntry), defaultValue: enmEntryType.Text, defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// Defaults to Text when nothing sets or binds it. OneWay means the value flows from the
        /// source into the control only.
        /// </summary>
        public enmEntryType EntryType { get => (enmEntryType)GetValue(EntryTypeProperty); set => SetValue(EntryTypeProperty, value); }

        // PickerCommand property
        public static readonly BindableProperty PickerCommandProperty = BindableProperty.Create(propertyName: nameof(PickerCommand), returnType: typeof(ICommand), declaringType: typeof(CustomEntry), defaultValue: null, defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// Defaults to null, so the control holds no command until one is bound or set.
        /// </summary>
        public ICommand PickerCommand { get => (ICommand)GetValue(PickerCommandProperty); set => SetValue(PickerCommandProperty, value); }

        // ItemsSource property
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(propertyName: nameof(ItemsSource), returnType: typeof(IEnumerable), declaringType: typeof(CustomEntry), defaultValue: null, defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// An untyped sequence that defaults to null.
        /// </summary>
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        // ItemDisplayNames property
        public static readonly BindableProperty ItemDisplayNamesProperty = BindableProperty.Create(propertyName: nameof(ItemDisplayNames), returnType: typeof(IEnumerable<string>), declaringType: typeof(CustomEntry), defaultValue: null, defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// A separate sequence of strings; the code does not tie its length or order to
        /// ItemsSource.
        /// </summary>
        public IEnumerable<string> ItemDisplayNames { get => (IEnumerable<string>)GetValue(ItemDisplayNamesProperty); set => SetValue(ItemDisplayNamesProperty, value); }

        // SelectedItem property
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(propertyName: nameof(SelectedItem), returnType: typeof(Object), declaringType: typeof(CustomEntry), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);
        /// <summary>
        /// This is the only property declared TwoWay, so a value set on the control is also written
        /// back to the bound source.
        /// </summary>
        public Object SelectedItem { get => (Object)GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        #endregion

        #region //  Constructor

        /// <summary>
        /// The constructor does nothing; each default comes from the BindableProperty declarations
        /// above.
        /// </summary>
        public CustomEntry()
        {
        }

        #endregion

    }
}

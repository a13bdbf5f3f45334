// Stands in for Acr.UserDialogs (not served here): the dialog configurations and results the app builds and reads.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Acr.UserDialogs
{
    /// <summary>
    /// Only four input types are defined here, while the library's InputType also has others such
    /// as Password, Number and Phone.
    /// </summary>
    public enum InputType
    {
        Default,
        Name,
        Email,
        DecimalNumber
    }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
    }

    /// <summary>
    /// Unlike the library's PromptConfig, this one has no CancelText or cancel option; the base's
    /// PromptAsync treats any non-string answer as cancelled and returns the config's Text.
    /// </summary>
    public class PromptConfig
    {
        public InputType InputType { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string Text { get; set; }
        public string Placeholder { get; set; }
    }

    public class DatePromptConfig
    {
        public string Title { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
        public DateTime? SelectedDate { get; set; }
        public DateTime? MinimumDate { get; set; }
    }

    public class TimePromptConfig
    {
        public string Title { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
        public TimeSpan? SelectedTime { get; set; }
        public int MinuteInterval { get; set; } = 1;
    }

    public abstract class AbstractStandardDialogResult<T>
    {
        protected AbstractStandardDialogResult(bool ok, T value)
        {
            Ok = ok;
            Value = value;
        }

        public bool Ok { get; }
        public T Value { get; }
    }

    public class PromptResult : AbstractStandardDialogResult<string>
    {
        public PromptResult(bool ok, string text) : base(ok, text)
        {
        }

        public string Text => Value;
    }

    public class DatePromptResult : AbstractStandardDialogResult<DateTime>
    {
        public DatePromptResult(bool ok, DateTime selectedDate) : base(ok, selectedDate)
        {
        }

        public DateTime SelectedDate => Value;
    }

    public class TimePromptResult : AbstractStandardDialogResult<TimeSpan>
    {
        public TimePromptResult(bool ok, TimeSpan selectedTime) : base(ok, selectedTime)
        {
        }

        public TimeSpan SelectedTime => Value;
    }

    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action = null, string icon = null)
        {
            Text = text;
            Action = action;
            Icon = icon;
        }

        public string Text { get; }
        public Action Action { get; }
        public string Icon { get; }
    }

    public class ActionSheetConfig
    {
        public static bool DefaultUseBottomSheet { get; set; }

        public string Title { get; set; }
        public ActionSheetOption Cancel { get; set; }
        public List<ActionSheetOption> Options { get; } = new List<ActionSheetOption>();
        public bool UseBottomSheet { get; set; } = DefaultUseBottomSheet;

        public ActionSheetConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public ActionSheetConfig Add(string text, Action action = null, string icon = null)
        {
            Options.Add(new ActionSheetOption(text, action, icon));
            return this;
        }
    }

    public class ToastAction
    {
        public string Text { get; set; }
        public Color? TextColor { get; set; }
        public Action Action { get; set; }
    }

    public class ToastConfig
    {
        public static Color? DefaultBackgroundColor { get; set; }

        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; }
        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(2.5);
        public ToastAction Action { get; set; }
    }
}

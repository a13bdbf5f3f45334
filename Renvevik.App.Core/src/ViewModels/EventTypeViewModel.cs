/*
 * Holds one event type for a list or filter view, with a selection flag that drives the text color
 * and a display name built in ToString. A null Type stands for every type, and Filter, true by
 * default, chooses whether the name is pluralised.
 */
using System;
using System.Drawing;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;

namespace Renvevik.App.Core.ViewModels
{
    public class EventTypeViewModel : BaseViewModel
    {
        private EventType? _Type;
        private bool _Selected;
        private Color _TextColor;

        public EventType? Type
        {
            get => _Type;
            set => SetProperty(ref _Type, value);
        }

        public bool Selected
        {
            get => _Selected;
            // Every set recolors the text, white when true and a fixed grey when false; until
            // Selected is first set, TextColor keeps the default empty color.
            set {
                SetProperty(ref _Selected, value);
                if (value)
                {
                    TextColor = Color.White;
                }
                else
                {
                    TextColor = Color.FromArgb(163, 164, 169);
                }
            }
        }

        public bool Filter { get; set; }

        public EventTypeViewModel()
        {
            Filter = true;
        }

        public Color TextColor
        {
            get => _TextColor;
            set => SetProperty(ref _TextColor, value);
        }

        public override string ToString()
        {
            // With Filter true, a non-Other value comes back as its enum name plus "s"; Other and
            // a false Filter give the bare name, and null gives "All".
            if (Type != null)
            {
                if(Type != EventType.Other)
                {
                    return Type + (Filter ? "s" : string.Empty);
                }
                return Type.ToString();
            }
            return "All";
        }
    }
}

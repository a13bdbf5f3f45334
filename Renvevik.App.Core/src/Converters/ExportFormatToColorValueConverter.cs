/*
 * Chooses a background shade for an export-format option. The darker colour is used when the bound
 * format matches the option named in the parameter. Otherwise the lighter one is used, including
 * when no format is selected.
 */
using System;
using System.Drawing;
using System.Globalization;
using Renvevik.App.Core.Common.Enums;
using MvvmCross.Converters;
using MvvmCross.ViewModels;

namespace Renvevik.App.Core.Converters
{
    public class ExportFormatToColorValueConverter : MvxValueConverter<ExportFormat?, Color>
    {
        protected override Color Convert(ExportFormat? exportFormat, Type targetType, object parameter, CultureInfo culture)
        {
            var highlighted = System.Drawing.Color.FromArgb(24, 26, 35);
            var notHighlighted = System.Drawing.Color.FromArgb(41, 42, 55);

            if (exportFormat == null)
                return notHighlighted;
            
            // Compares by enum member name, so the parameter text must match the member's spelling
            // exactly.
            if (exportFormat.ToString() == parameter.ToString())
                return highlighted;

            return notHighlighted;
        }
    }
}

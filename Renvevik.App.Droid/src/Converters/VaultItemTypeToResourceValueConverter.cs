/*
 * Maps a vault item's enmType to a drawable resource ID. Audio, File and Image get their own
 * icons, and every other value falls to the person-celebrate icon.
 */
using System;
using System.Globalization;
using Renvevik.App.Core.ViewModels;
using MvvmCross.Converters;

namespace Renvevik.App.Droid.Converters
{
    public class VaultItemTypeToResourceValueConverter : MvxValueConverter<VaultItemViewModel.enmType, int>
    {
        /// <summary>
        /// The result depends on the enum value alone; the parameter and culture are not consulted.
        /// </summary>
        protected override int Convert(VaultItemViewModel.enmType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value) {
                case VaultItemViewModel.enmType.Audio:
                    return Resource.Drawable.ic_vinyl;
                case VaultItemViewModel.enmType.File:
                    return Resource.Drawable.ic_file;
                case VaultItemViewModel.enmType.Image:
                    return Resource.Drawable.ic_image;
                // Video (ic_video) has no counterpart in the core's enmType; Text gets the default.
                default:
                    return Resource.Drawable.ic_person_celebrate_FILL0_wght200_GRAD0_opsz24;
            }
        }
    }
}

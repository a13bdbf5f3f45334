using System;
using System.Globalization;
using Renvevik.App.Core.ViewModels;
using MvvmCross.Converters;

namespace Renvevik.App.Droid.Converters
{
    /// <summary>
    /// Maps a vault item type to its icon; unlisted types get the celebration icon.
    /// </summary>
    public class VaultItemTypeToResourceValueConverter : MvxValueConverter<VaultItemViewModel.enmType, int>
    {
        protected override int Convert(VaultItemViewModel.enmType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value) {
                case VaultItemViewModel.enmType.Audio:
                    return Resource.Drawable.ic_vinyl;
                case VaultItemViewModel.enmType.Document:
                    return Resource.Drawable.ic_file;
                case VaultItemViewModel.enmType.Photo:
                    return Resource.Drawable.ic_image;
                case VaultItemViewModel.enmType.Video:
                    return Resource.Drawable.ic_video;
                default:
                    return Resource.Drawable.ic_person_celebrate_FILL0_wght200_GRAD0_opsz24;
            }
        }
    }
}

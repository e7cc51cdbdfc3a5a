/*
 * Value converter that shows an element when a list of camera snapshot view models has at least
 * one entry and collapses it when the list is empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using CameraCompanion.Cameras.CameraSnapshot;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal class CountToVisibilityConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value, including null, yields Binding.DoNothing and leaves the target
            // unchanged. Conversion is one-way; ConvertBack throws.
            if (value is IReadOnlyList<ICameraSnapshotViewModel> snapshotViewModelRots)
            {
                return snapshotViewModelRots.Any() ? Visibility.Visible : Visibility.Collapsed;
            }
            return Binding.DoNothing;
        }

        /// <summary>
        /// As a markup extension it can be used inline in XAML, and each use gets a fresh instance.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider) => new CountToVisibilityConverter();
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}

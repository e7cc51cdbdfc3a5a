/*
 * Turns a DeviceInstallStatusResult bound in the view into display text by passing its status and
 * additional data to InstallationStatusToStringConverter. Any other value leaves the binding
 * target unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using CameraCompanion.Common.UI.Converters;
using CameraCompanion.Installation.Private;

namespace CameraCompanion.SetupWizard.Finish.Converters
{
    internal sealed class DeviceInstallErrorToStringConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DeviceInstallStatusResult status))
            {
                return Binding.DoNothing;
            }

            return InstallationStatusToStringConverter.Convert(status.Status, status.AdditionalData);
        }
    }
}

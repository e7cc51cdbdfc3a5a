/*
 * WPF template selector that picks the icon for a device toggle button. The checks run in a fixed
 * order: a PritaRo product gets the recorder icon, and any other-device type gets the other-device
 * icon. Otherwise, exactly one snapshot gives the camera icon and more than one gives the
 * multi-camera icon. Any other item or container type, or a device with no snapshots, gets null.
 */
namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using ProductType = Devices.ProductInfo.ProductType;
    using ProductTypeExtensions = Devices.ProductInfo.ProductTypeExtensions;

    internal class IconDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate? SelectTemplate(object item, DependencyObject container)
        {
            // Works only for DeviceToggleButtonViewModel items inside a FrameworkElement, which is
            // needed for FindResource.
            if (!(item is DeviceToggleButtonViewModel viewModel && container is FrameworkElement element))
            {
                return null;
            }

            if (viewModel.DeviceModelInfo.ProductType == ProductType.PritaRo)
            {
                // FindResource throws when the key is missing, and the "as" cast yields null if
                // the resource is not a DataTemplate.
                return element.FindResource("ObbeVia.DataTemplates.FirmwareUpgrade.DeviceToggleButton.Recorder.Icon") as DataTemplate;
            }
            if (ProductTypeExtensions.IsOtherDevice(viewModel.DeviceModelInfo.ProductType))
            {
                return element.FindResource("ObbeVia.DataTemplates.FirmwareUpgrade.DeviceToggleButton.OtherDevice.Icon") as DataTemplate;
            }
            // A null list makes this comparison false, so it falls through.
            if (viewModel.SnapshotViewModels?.Count == 1)
            {
                return element.FindResource("ObbeVia.DataTemplates.FirmwareUpgrade.DeviceToggleButton.Camera.Icon") as DataTemplate;
            }

            // Reaching here means the count is not 1, so Any is true only for two or more
            // snapshots; a null list yields false.
            if (viewModel.SnapshotViewModels?.Any() ?? false)
            {
                return element.FindResource("ObbeVia.DataTemplates.FirmwareUpgrade.DeviceToggleButton.MultiCamera.Icon") as DataTemplate;
            }
            return null;
        }
    }
}

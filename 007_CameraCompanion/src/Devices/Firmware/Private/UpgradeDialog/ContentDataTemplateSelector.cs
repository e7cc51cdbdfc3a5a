/*
 * Chooses the content template for a firmware-upgrade device button by its product type. PritaRo
 * gets the recorder template, types for which IsOtherDevice holds get the other-device template,
 * and every other type gets the camera template.
 */
using System.Windows;
using System.Windows.Controls;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal class ContentDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Returning null leaves WPF's default templating in place when the container is not a
            // FrameworkElement or the item is not a device button view model.
            if (container is not FrameworkElement frameworkElement)
                return null;

            if (item is not DeviceToggleButtonViewModel deviceButton)
                return null;

            // PritaRo is tested before the IsOtherDevice guard, so it gets the recorder template
            // even if that guard would also hold. FindResource throws when a key is not found in
            // the resource tree.
            switch (deviceButton.DeviceModelInfo.ProductType)
            {
                case ProductType.PritaRo:
                    return frameworkElement.FindResource("Telvonex.Companion.DataTemplates.FirmwareUpgrade.DeviceToggleButton.Recorder.Content") as DataTemplate;
                case ProductType _ when deviceButton.DeviceModelInfo.ProductType.IsOtherDevice():
                    return frameworkElement.FindResource("Telvonex.Companion.DataTemplates.FirmwareUpgrade.DeviceToggleButton.OtherDevice.Content") as DataTemplate;
                default:
                    return frameworkElement.FindResource("Telvonex.Companion.DataTemplates.FirmwareUpgrade.DeviceToggleButton.Camera.Content") as DataTemplate;
            }
        }
    }
}

/*
 * Decides whether the camera-limit warning shows while adding devices. Selected cameras and door
 * stations in the bound collection are counted, the devices the camera service already holds are
 * added, and the warning becomes visible once that total reaches the configured limit.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using CameraCompanion.Cameras.AddCameras.Items;
using CameraCompanion.Sites;
using Common.DependencyInjection;
using CameraDevices =  CameraCompanion.Devices;

namespace CameraCompanion.Cameras.AddCameras.Converters
{
    internal sealed class SelectedCamerasToWarningVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length != 2
                || !int.TryParse(values[0].ToString(), out var parsedValue)
                || !(values[1] is IEnumerable items))
            {
                return Binding.DoNothing;
            }

            var limit = ServiceResolver.Resolve<ICameraLimitSetting>();
            var cameraService = ServiceResolver.Resolve<ICameraService>();

            // Elements that are not item view models, and other product types, are not counted.
            var selectedCameras = 
                items.OfType<IItemViewModel>().Count(i =>
                (i.ProductType == CameraDevices.ProductInfo.ProductType.Camera || i.ProductType == CameraDevices.ProductInfo.ProductType.DoorStation) 
                && i.IsSelected);

            // Example: limit 10, 7 existing devices and 3 selected give 10 >= 10, so Visible;
            // otherwise Hidden, which keeps the layout space.
            return selectedCameras + cameraService.UniqueCameraDevices.Count >=
                   limit.Value
                ? Visibility.Visible
                : Visibility.Hidden;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new[] { Binding.DoNothing, Binding.DoNothing };
        }
    }
}

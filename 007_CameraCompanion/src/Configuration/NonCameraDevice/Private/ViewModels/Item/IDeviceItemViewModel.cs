/*
 * A disposable view model for one device item, exposing its serial number and product type.
 */
using System;
using CameraCompanion.Devices.ProductInfo;
using Common;

namespace CameraCompanion.Configuration.NonCameraDevice.Private.ViewModels.Item
{
    internal interface IDeviceItemViewModel : IDisposable
    {
        SerialNumber SerialNumber { get; }

        ProductType ProductType { get; }
    }
}

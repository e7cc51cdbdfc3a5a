using CameraCompanion.Devices.ProductInfo;
using Common;

namespace CameraCompanion.Configuration.WebRtc.WebRtcWizard.Private
{
    /// <summary>
    /// Implemented by WebRtcDeviceViewModel.
    /// </summary>
    internal interface IWebRtcDeviceViewModel
    {
        string Model { get; }

        ProductType ProductType { get; }

        SerialNumber SerialNumber { get; }

        string Name { get; }

        WebRtcStatus Status { get; set; }
    }
}

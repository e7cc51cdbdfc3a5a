using CameraCompanion.Devices.ProductInfo;
using Common;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Configuration.WebRtc.WebRtcWizard.Private
{
    /// <summary>
    /// A device in the WebRTC installation wizard, selectable for installation; implemented by
    /// WebRtcDeviceViewModel.
    /// </summary>
    internal interface IWebRtcDeviceViewModel : ISelectable
    {
        string Model { get; }

        ProductType ProductType { get; }

        SerialNumber SerialNumber { get; }

        string Name { get; }

        WebRtcStatus Status { get; set; }
    }
}

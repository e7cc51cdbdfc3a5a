/*
 * Selectable row for one device in the WebRTC wizard lists. Model, product type, serial number and
 * name are fixed when the row is built, while Status is stored through the base class Get/Set so
 * it can change after construction.
 */
using Telvonex.UI.Mvvm;
using CameraCompanion.Devices.ProductInfo;
using Common;

namespace CameraCompanion.Configuration.WebRtc.WebRtcWizard.Private
{
    internal sealed class WebRtcDeviceViewModel : SelectableItemViewModelBase, IWebRtcDeviceViewModel
    {
        public WebRtcDeviceViewModel(string model, ProductType productType, SerialNumber serialNumber, string name, WebRtcStatus status)
        {
            Model = model;
            ProductType = productType;
            SerialNumber = serialNumber;
            Name = name;
            Status = status;
        }

        public string Model
        {
            get;
        }

        public ProductType ProductType
        {
            get;
        }

        public SerialNumber SerialNumber
        {
            get;
        }

        public string Name
        {
            get;
        }

        public WebRtcStatus Status
        {
            // The devices page creates rows with None, and the install page then moves them to
            // Installing, Installed or Failed.
            get => Get<WebRtcStatus>();
            set => Set(value);
        }
    }
}

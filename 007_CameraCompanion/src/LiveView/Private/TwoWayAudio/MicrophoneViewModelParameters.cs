/*
 * Bundles the values a microphone view model is created with: device serial number, product type
 * and push-to-talk hot key. Only the hot key can change after construction.
 */
using CameraCompanion.Devices.ProductInfo;
using Common;
using System.Windows.Input;

namespace CameraCompanion.LiveView.Private.TwoWayAudio
{
    internal class MicrophoneViewModelParameters
    {
        public MicrophoneViewModelParameters(SerialNumber serialNumber, ProductType productType, Key pushToTalkHotKey)
        {
            SerialNumber = serialNumber;
            ProductType = productType;
            PushToTalkHotKey = pushToTalkHotKey;
        }

        public SerialNumber SerialNumber { get; }

        public ProductType ProductType { get; }

        public Key PushToTalkHotKey { get; set; }
    }
}

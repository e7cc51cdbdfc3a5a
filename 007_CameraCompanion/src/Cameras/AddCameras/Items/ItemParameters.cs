/*
 * Immutable bundle describing a device to add: its connection details, serial number, product type
 * and display name.
 */
using TelvonexCommon = global::Common;
using CameraDevices = CameraCompanion.Devices;

using static Telvonex.Core.Contracts.Parameter; 

namespace CameraCompanion.Cameras.AddCameras.Items
{
    internal class ItemParameters
    {
        internal ItemParameters(CameraDevices.DeviceConnection.ConnectionInfo connectionInfo, TelvonexCommon.SerialNumber serialNumber, CameraDevices.ProductInfo.ProductType productType, string name = null)
        {
            // Connection info must be present and the serial number non-blank; these guards run
            // before any property is set.
            RequiresNotNull(connectionInfo);
            RequiresNotNullOrWhiteSpace(serialNumber);

            ConnectionInfo = connectionInfo;
            SerialNumber = serialNumber;
            ProductType = productType;
            // Without an explicit name, the serial number's text is used as the name.
            Name = name ?? serialNumber;
        }

        public CameraDevices.DeviceConnection.ConnectionInfo ConnectionInfo { get; }
        public TelvonexCommon.SerialNumber SerialNumber { get; }
        public CameraDevices.ProductInfo.ProductType ProductType { get; }
        public string Name { get; }
    }
}

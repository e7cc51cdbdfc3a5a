/*
 * Device as the companion app knows it: the serial number goes to the Device base, and the id,
 * agent id, model and product type are stored as read-only values. The WebRTC devices page reads
 * model, product type and serial number from it to build rows.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.ProductInfo;
using Common;

namespace CameraCompanion.Devices
{
    public class CompanionDevice : Device
    {
        public CompanionDevice(DeviceId id, SerialNumber serialNumber, string agentId, string model, ProductType productType)
            : base(serialNumber)
        {
            Id = id;
            AgentId = agentId;
            Model = model;
            ProductType = productType;
        }

        public DeviceId Id
        {
            get;
        }

        public string AgentId
        {
            get;
        }

        public string Model
        {
            get;
        }

        public ProductType ProductType
        {
            get;
        }
    }
}

using System.Collections.Generic;
using System.Collections.Immutable;
using Common;

namespace CameraCompanion.Devices
{
    internal interface IDeviceService
    {
        bool TryGetDevice(SerialNumber serialNumber, out CompanionDevice companionDevice);

        bool TryGetDeviceById(string deviceId, out CompanionDevice companionDevice);

        IImmutableList<CompanionDevice> GetDevicesForAgentId(string agentId);

        IEnumerable<SerialNumber> GetSerialNumbers();

        IEnumerable<CompanionDevice> GetDevices();

        IEnumerable<CompanionDevice> GetDevices(params ProductInfo.ProductType[] productTypes);

        bool IsSerialNumberInSession(SerialNumber serialNumber);

        bool IsDeviceIdInSession(string deviceId);

        bool IsDevicesAgentUsedByMultipleDevices(SerialNumber serialNumber);
    }
}

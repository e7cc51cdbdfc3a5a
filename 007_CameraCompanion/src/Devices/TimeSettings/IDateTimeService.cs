/*
 * Reads and writes a device's date and time. Reads come wrapped in a ServiceResponse, writes
 * return a bool, and setLocalDateTime defaults to false.
 */
using CameraCompanion.Common.Service;
using CameraCompanion.Devices.ProductInfo;
using System;
using System.Threading.Tasks;
using System.Threading;
using Common.Logging;

namespace CameraCompanion.Devices.TimeSettings
{
    public interface IDateTimeService
    {
        Task<ServiceResponse<DateTime>> GetDateTimeAsync(Device device, ProductType productType, CancellationToken ct);
        Task<bool> SetDateTimeAsync(Device device, ProductType productType, DateTime dateTime, CancellationToken ct, bool setLocalDateTime = false);
    }
}

// Stand-in for the maker's Vapix API (Telvonex.Vapix.Nvr.ExternalDevice): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Nvr.ExternalDevice
{
    public class ExternalDeviceDto
    {
        public ExternalDeviceDto(string id, string name, string description, string address, string userName, string password)
        {
            this.Id = id;
            this.Name = name;
            this.Description = description;
            this.Address = address;
            this.UserName = userName;
            this.Password = password;
        }

        public string Id { get; }

        public string Name { get; }

        public string Description { get; }

        public string Address { get; }

        public string UserName { get; }

        public string Password { get; }

        public bool EventsEnabled { get; internal set; }
    }

    /// <summary>An external device as the recorder lists it.</summary>
    public class ListedExternalDeviceDto
    {
        public ListedExternalDeviceDto(string id, string address, string description)
        {
            this.Id = id;
            this.Address = address;
            this.Description = description;
        }

        public string Id { get; }

        public string Address { get; }

        public string Description { get; }
    }

    public interface IExternalDeviceClientV2
    {
        Task SetEventsEnabledStateAsync(VapixDevice device, string serialNumber, bool enabled, CancellationToken ct);

        Task CreateDeviceAsync(VapixDevice device, ExternalDeviceDto dto, CancellationToken ct);

        Task UpdateDeviceAsync(VapixDevice device, ExternalDeviceDto dto, CancellationToken ct);

        Task DeleteDeviceAsync(VapixDevice device, string serialNumber, CancellationToken ct);

        Task<IReadOnlyList<ListedExternalDeviceDto>> ListDevicesAsync(VapixDevice device, CancellationToken ct);
    }

    internal class ExternalDeviceClientV2 : IExternalDeviceClientV2
    {
        public Task SetEventsEnabledStateAsync(VapixDevice device, string serialNumber, bool enabled, CancellationToken ct)
        {
            var devices = DeviceHost.Authorized(device).Items<ExternalDeviceDto>("ExternalDevices");
            lock (devices)
            {
                var external = devices.FirstOrDefault(d => d.Id == serialNumber) ?? throw new VapixException($"No external device {serialNumber} on {device}.");
                external.EventsEnabled = enabled;
            }

            return Task.CompletedTask;
        }

        public Task CreateDeviceAsync(VapixDevice device, ExternalDeviceDto dto, CancellationToken ct)
        {
            var devices = DeviceHost.Authorized(device).Items<ExternalDeviceDto>("ExternalDevices");
            lock (devices)
            {
                if (devices.Any(d => d.Id == dto.Id))
                {
                    throw new VapixException($"External device {dto.Id} exists on {device}.");
                }

                devices.Add(dto);
            }

            return Task.CompletedTask;
        }

        public Task UpdateDeviceAsync(VapixDevice device, ExternalDeviceDto dto, CancellationToken ct)
        {
            var devices = DeviceHost.Authorized(device).Items<ExternalDeviceDto>("ExternalDevices");
            lock (devices)
            {
                var index = devices.FindIndex(d => d.Id == dto.Id);
                if (index < 0)
                {
                    throw new VapixException($"No external device {dto.Id} on {device}.");
                }

                dto.EventsEnabled = devices[index].EventsEnabled;
                devices[index] = dto;
            }

            return Task.CompletedTask;
        }

        public Task DeleteDeviceAsync(VapixDevice device, string serialNumber, CancellationToken ct)
        {
            var devices = DeviceHost.Authorized(device).Items<ExternalDeviceDto>("ExternalDevices");
            lock (devices)
            {
                devices.RemoveAll(d => d.Id == serialNumber);
            }

            return Task.CompletedTask;
        }

        public Task<IReadOnlyList<ListedExternalDeviceDto>> ListDevicesAsync(VapixDevice device, CancellationToken ct)
        {
            var devices = DeviceHost.Authorized(device).Items<ExternalDeviceDto>("ExternalDevices");
            lock (devices)
            {
                return Task.FromResult<IReadOnlyList<ListedExternalDeviceDto>>(
                    devices.Select(d => new ListedExternalDeviceDto(d.Id, d.Address, d.Description)).ToList());
            }
        }
    }
}

/*
 * Reports whether a device offers the API with a given id, optionally checked against minVersion,
 * and has a separate Start call.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.Devices.Api
{
    internal interface IApiService
    {
        Task<bool> IsApiAvailableAsync(Device device, string apiId, CancellationToken ct, Version minVersion = null);

        void Start();
    }
}

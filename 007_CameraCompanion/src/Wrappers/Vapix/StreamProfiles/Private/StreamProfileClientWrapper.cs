/*
 * Reads, creates, updates and removes stream profiles on a camera through the VAPIX stream profile
 * client, translating between the app's StreamProfile model and the client's. Outgoing profiles go
 * through the request builder before the device is converted, and incoming ones are mapped back
 * with StreamProfileParameterParser. Each method checks its arguments, then does the device
 * conversion and the client call inside a try block. On a VapixException it logs a warning naming
 * the device and rethrows, so the caller still sees the original exception. Other exception types
 * pass through without a log entry.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.StreamProfiles.Private;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.StreamProfiles;
using System.Collections.Immutable;
using StreamProfile = CameraCompanion.Media.StreamProfiles.StreamProfile;

namespace CameraCompanion.Wrappers.Vapix.StreamProfiles.Private
{
    class StreamProfileClientWrapper : IStreamProfileClientWrapper
    {
        private readonly IStreamProfileClient streamProfileClient;
        private readonly IStreamProfileRequestBuilder streamProfileRequestBuilder;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public StreamProfileClientWrapper(IStreamProfileClient streamProfileClient, IStreamProfileRequestBuilder streamProfileRequestBuilder, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.streamProfileClient = streamProfileClient;
            this.streamProfileRequestBuilder = streamProfileRequestBuilder;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        public async Task<IEnumerable<StreamProfile>> GetStreamProfilesAsync(Device device, IEnumerable<string> streamProfileNames, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(streamProfileNames, nameof(streamProfileNames));

            // Declared outside the try so the result is usable after the block. It is only read
            // after a successful call, because the catch always rethrows.
            IEnumerable<Telvonex.Vapix.StreamProfiles.StreamProfile> telvonexStreamProfiles;
            try
            {
                var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
                telvonexStreamProfiles = await streamProfileClient.ListStreamProfilesAsync(vapixDevice, streamProfileNames, ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to get stream profiles from device: {device}, {e}");
                // A bare throw keeps the original exception and stack trace, so the log line only
                // adds context.
                throw;
            }

            // Select is lazy: each client profile is parsed only when the caller enumerates the
            // result. Parser errors therefore appear at that point, outside the try, and are not
            // logged here.
            return telvonexStreamProfiles.Select(StreamProfileParameterParser.GetStreamProfile);
        }

        public async Task CreateStreamProfilesAsync(Device device, IEnumerable<StreamProfile> streamProfiles, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(streamProfiles, nameof(streamProfiles));

            // ToList forces every conversion now, before the try, so a request-builder failure is
            // not logged as a device error. The client gets a finished list, for example two items
            // for two profiles passed in.
            var vapixStreamProfiles = streamProfiles
                .Select(this.streamProfileRequestBuilder.ConvertStreamProfile)
                .ToList();

            try
            {
                var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
                await this.streamProfileClient.CreateStreamProfilesAsync(vapixDevice, vapixStreamProfiles, ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to create stream profiles on device: {device}, {e}");
                throw;
            }
        }

        public async Task UpdateStreamProfileAsync(Device device, StreamProfile streamProfile, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(streamProfile, nameof(streamProfile));

            // Converted before the try for the same reason as in creation. Only a VapixException
            // from the device conversion or the client call gets the warning log.
            var vapixStreamProfile = this.streamProfileRequestBuilder.ConvertStreamProfile(streamProfile);
            
            try
            {
                var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
                await this.streamProfileClient.UpdateStreamProfileAsync(vapixDevice, vapixStreamProfile, ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to update the stream profile on device: {device}, {e}");
                throw;
            }
        }

        /// <summary>
        /// The names go to the client exactly as given, and nothing here checks that the named
        /// profiles exist on the device.
        /// </summary>
        public async Task RemoveStreamProfilesAsync(Device device, IReadOnlyCollection<string> streamProfileNames, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(streamProfileNames, nameof(streamProfileNames));

            try
            {
                var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
                await this.streamProfileClient.RemoveStreamProfilesAsync(vapixDevice, streamProfileNames, ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to remove specified stream profiles from device: {device}, {e}");
                throw;
            }
        }
    }
}

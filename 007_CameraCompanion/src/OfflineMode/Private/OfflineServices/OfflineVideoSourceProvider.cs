/*
 * Keeps an in-memory map for offline mode from a device's serial number to the serial number of
 * the device that provides its video source. GetAsync returns the stored provider, or the
 * requested serial number itself when none is set. GetDeviceAsync passes that result to the device
 * factory. AddOrUpdateAsync stores or replaces a mapping, but an empty provider serial number is
 * ignored and reported as false. The concurrent dictionary allows mappings to be read and written
 * from different threads.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras.VideoSourceProvider;
using CameraCompanion.Devices;
using Common;
using Common.DependencyInjection;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.OfflineMode.Private.OfflineServices
{
    [Offline]
    [SingleInstance]
    internal class OfflineVideoSourceProvider : IVideoSourceProviderService
	{
		private readonly IDeviceFactory deviceFactory;

		/// <summary>
		/// Key is the device's serial number; value is the serial number of its video source
		/// provider.
		/// </summary>
		private readonly ConcurrentDictionary<SerialNumber, SerialNumber> videoSourceProviders = new ConcurrentDictionary<SerialNumber, SerialNumber>();

		public OfflineVideoSourceProvider(IDeviceFactory deviceFactory)
		{
			this.deviceFactory = deviceFactory;
		}

		public async Task<Device> GetDeviceAsync(SerialNumber serialNumber, CancellationToken ct)
		{
			Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);

			SerialNumber videoSourceProviderSerialNumber = await GetAsync(serialNumber, ct);

			// When no provider is stored, this creates the requested device itself.
			return deviceFactory.Create(videoSourceProviderSerialNumber);
		}

		public Task<SerialNumber> GetAsync(SerialNumber serialNumber, CancellationToken ct)
		{
			Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);

			if (videoSourceProviders.TryGetValue(serialNumber, out SerialNumber videoSourceProvider))
			{
				Log.Info($"Video source provider for {serialNumber} is {videoSourceProvider}.");

				return Task.FromResult(videoSourceProvider);
			}

			Log.Info($"Video source provider for {serialNumber} is not set.");

			// Fallback: a device without a stored provider acts as its own video source provider.
			return Task.FromResult(serialNumber);
		}

		public Task<bool> AddOrUpdateAsync(SerialNumber serialNumber, SerialNumber vspSerialNumber, CancellationToken ct)
		{
			Parameter.Requires(!serialNumber.IsEmpty);

			// An empty provider serial number returns false without touching the dictionary, so an
			// earlier mapping for this device survives.
			if (vspSerialNumber.IsEmpty)
			{
				Log.Info($"Stored video source provider for {serialNumber} is not set.");
				return Task.FromResult(false);
			}

			Log.Info($"Video source provider for {serialNumber} is {vspSerialNumber}.");

			// The indexer adds a new entry or replaces the existing provider for this serial
			// number.
			videoSourceProviders[serialNumber] = vspSerialNumber;
			return Task.FromResult(true);
		}
	}
}

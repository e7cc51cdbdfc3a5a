/*
 * Keeps an in-memory map for offline mode from a device's serial number to the serial number of
 * the device that provides its recorded video. A device with no stored entry is treated as its own
 * provider, so GetAsync and GetDeviceAsync fall back to the requested serial number.
 * AddOrUpdateAsync replaces any earlier mapping but refuses an empty provider serial number and
 * reports that with false. The map lives only in this object's concurrent dictionary.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Devices;
using CameraCompanion.Recordings.RecordedVideoProvider;
using Common;
using Common.DependencyInjection;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.OfflineMode.Private.OfflineServices
{
	[Offline]
	[SingleInstance]
    internal class OfflineRecordedVideoProvider : IRecordedVideoProviderService
    {
		private readonly IDeviceFactory deviceFactory;
		
		/// <summary>
		/// Key is the device's serial number; value is the serial number of its recorded video
		/// provider.
		/// </summary>
		private readonly ConcurrentDictionary<SerialNumber, SerialNumber> recordedVideoProviders = new ConcurrentDictionary<SerialNumber, SerialNumber>();

		public OfflineRecordedVideoProvider(IDeviceFactory deviceFactory)
		{
			this.deviceFactory = deviceFactory;
		}

		public async Task<Device> GetDeviceAsync(SerialNumber serialNumber, CancellationToken ct)
		{
			Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);

			SerialNumber recordedVideoProviderSerialNumber = await GetAsync(serialNumber, ct);

			// Creates the provider device, which is the requested device itself when no mapping is
			// stored.
			return deviceFactory.Create(recordedVideoProviderSerialNumber);
		}

		public Task<SerialNumber> GetAsync(SerialNumber serialNumber, CancellationToken ct)
		{
			Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);

			if (recordedVideoProviders.TryGetValue(serialNumber, out SerialNumber recordedVideoProvider))
			{
				Log.Info($"Recorded video provider for {serialNumber} is {recordedVideoProvider}.");

				return Task.FromResult(recordedVideoProvider);
			}

			Log.Info($"Recorded video provider not set for {serialNumber}.");

			// Unmapped device: for serial "X" with no entry, the result is "X" itself.
			return Task.FromResult(serialNumber);
		}

		public Task<bool> AddOrUpdateAsync(SerialNumber serialNumber, SerialNumber rvpSerialNumber, CancellationToken ct)
		{
			Parameter.Requires(serialNumber.IsEmpty == false);

			// An empty provider serial number is not stored and returns false, so an existing
			// mapping for this device stays unchanged.
			if (rvpSerialNumber.IsEmpty)
			{
				Log.Info($"Stored recorded video provider not set.");
				return Task.FromResult(false);
			}
	
			Log.Info($"Recorded video provider for {serialNumber} is {rvpSerialNumber}.");

			// The indexer overwrites any earlier provider for this device instead of failing on a
			// duplicate key.
			recordedVideoProviders[serialNumber] = rvpSerialNumber;
			return Task.FromResult(true);
		}
	}
}

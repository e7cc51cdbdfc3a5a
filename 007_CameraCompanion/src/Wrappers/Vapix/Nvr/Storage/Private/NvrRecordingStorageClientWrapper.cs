/*
 * Reads and sets recording storage limits on a device through the recording storage client. Each
 * method checks its arguments first, then converts the Device and makes the call. Getting limits
 * returns the client's full response. Setting a limit reduces the response to a pass or fail flag.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Nvr;
using Telvonex.Vapix.Recordings.Storage;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Wrappers.Vapix.Nvr.Storage.Private
{
	internal class NvrRecordingStorageClientWrapper : INvrRecordingStorageClientWrapper
	{
		private readonly IRecordingStorageClient recordingStorageClient;
		private readonly IToVapixDeviceConverter toVapixDeviceConverter;

		public NvrRecordingStorageClientWrapper(IRecordingStorageClient recordingStorageClient, 
			IToVapixDeviceConverter toVapixDeviceConverter)
		{
			this.recordingStorageClient = recordingStorageClient;
			this.toVapixDeviceConverter = toVapixDeviceConverter;
		}

		/// <summary>
		/// When diskId is left as null, that null is handed to the client as it is.
		/// </summary>
		public async Task<NvrResponse<RecordingStorageResult, IEnumerable<StorageLimit>>> GetRecordingStorageLimitsAsync(Device device, CancellationToken ct, string? diskId = null)
		{
			Parameter.RequiresNotNull(device);

			var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
			return await recordingStorageClient.GetRecordingStorageLimitsAsync(vapixDevice, ct, diskId);
		}

		// bool - true = done, false = failed
		public async Task<bool> SetRecordingStorageLimitAsync(Device device, string diskId, long size, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);
			// The disk id must contain text. An empty or whitespace-only id is rejected before any
			// request is made.
			Parameter.RequiresNotNullOrWhiteSpace(diskId);
			// 0 Disables limiting
			// At least 1M in bytes
			Parameter.Requires(size >= 1048576 || size == 0);

			var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
			var result = await recordingStorageClient.SetRecordingStorageLimitAsync(vapixDevice, diskId, size, ct);
			// Only the OK status gives true. Any other status gives false, and exceptions thrown
			// by the client still propagate to the caller.
			return result.Status == RecordingStorageResult.OK;
		}
	}
}

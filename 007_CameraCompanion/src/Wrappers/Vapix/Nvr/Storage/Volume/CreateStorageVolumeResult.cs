/*
 * Holds the result of creating a storage volume: a success flag and a storage id that must not be
 * blank.
 */
using Telvonex.Core.Contracts;

namespace CameraCompanion.Wrappers.Vapix.Nvr.Storage.Volume
{
	public class CreateStorageVolumeResult
	{
		public CreateStorageVolumeResult(bool success, string storageId)
		{
			Parameter.RequiresNotNullOrWhiteSpace(storageId);
			Success = success;
			StorageId = storageId;
		}

		public bool Success { get; }
		public string StorageId { get; }
	}
}

/*
 * Extends the storage control view model with its current storage configuration.
 */
namespace CameraCompanion.Devices.Storage.Private.Configuration.Recorder.RecorderStorage
{
    internal interface IRecorderStorageViewModel : IStorageControlViewModel
    {
        StorageConfiguration CurrentStorageConfiguration { get; }
    }
}

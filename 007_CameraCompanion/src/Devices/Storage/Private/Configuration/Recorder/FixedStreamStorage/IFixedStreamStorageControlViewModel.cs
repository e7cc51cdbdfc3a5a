/*
 * A storage control view model type that adds no members of its own.
 */
namespace CameraCompanion.Devices.Storage.Private.Configuration.Recorder.FixedStreamStorage
{
    internal interface IFixedStreamStorageControlViewModel : IStorageControlViewModel
    {
    }
}

/*
 * Async command that also reports whether local storage is selected.
 */
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Devices.Storage.SDCard
{
    public interface IFormatSDCardCommand : IAsyncCommand
    {
        bool IsLocalStorageSelected { get; }
    }
}

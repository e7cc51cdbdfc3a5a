/*
 * One SD card configuration in the dialog: its slots as an observable collection, plus flags for
 * more than two cameras and for whether the card can be encrypted.
 */
using System.Collections.ObjectModel;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    internal interface ISDCardControlViewModel : IViewModelBase
    {
        ObservableCollection<ISDCardSlot> SDCardSlots { get; }

        StorageConfiguration StorageConfiguration { get; }

        bool HasMoreThanTwoCameras { get; }
        bool CanBeEncrypted { get; }
    }
}

/*
 * View model for restarting PoE, with a concurrent observable port collection, a restart command,
 * and flags for whether a restart is possible and supported.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace CameraCompanion.Devices.Nvr.Poe
{
    public interface IRestartPoeViewModel
    {
        bool CanRestart { get; }

        IConcurrentObservableCollection<IPoePortViewModel> Ports { get; }

        ICommand RestartPoeCommand { get; }

        bool IsPoeRestartSupported { get; }
    }
}

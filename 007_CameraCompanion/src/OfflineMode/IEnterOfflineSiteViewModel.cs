using System.Windows.Input;
using CameraCompanion.ApplicationWindow;
using CameraCompanion.OfflineMode.Private;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace CameraCompanion.OfflineMode
{
    /// <summary>
    /// The screen that enters a site in offline mode.
    /// </summary>
    internal interface IEnterOfflineSiteViewModel : IMainWindowContent
    {
        ConcurrentObservableCollection<OfflineSiteViewModel> Sites { get; }

        ICommand CancelCommand { get; }

        string ErrorMessage { get; }
    }
}

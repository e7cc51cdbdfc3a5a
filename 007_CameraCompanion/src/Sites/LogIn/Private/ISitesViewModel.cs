using System.Windows.Input;
using CameraCompanion.ApplicationWindow;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace CameraCompanion.Sites.LogIn.Private
{
    /// <summary>
    /// The screen that lists the user's sites.
    /// </summary>
    internal interface ISitesViewModel : IMainWindowContent
    {
        ICommand CancelCommand { get; }

        string ErrorMessage { get; set; }

        ConcurrentObservableCollection<SiteViewModel> Sites { get; }
    }
}

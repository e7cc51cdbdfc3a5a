using System.Windows.Input;

namespace CameraCompanion.ApplicationWindow
{
    /// <summary>
    /// The main window's view model.
    /// </summary>
    public interface IMainWindowViewModel
    {
        ICommand CloseCommand { get; }

        void SaveMainWindowProperties();
    }
}

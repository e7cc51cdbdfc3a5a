using System.Windows.Input;
using CameraCompanion.ApplicationWindow;

namespace CameraCompanion.ApplicationWindow.Menu
{
    /// <summary>
    /// The main window's menu button.
    /// </summary>
    internal interface IMenuButtonControlViewModel
    {
        ICommand ShowHelpCommand { get; }

        IMainWindowContent CurrentContent { get; set; }
    }
}

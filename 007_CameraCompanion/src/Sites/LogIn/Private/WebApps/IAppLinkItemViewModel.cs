/*
 * App link view model: a command to show the web page, plus change notification.
 */
using System.ComponentModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Sites.LogIn.Private.WebApps
{
    interface IAppLinkItemViewModel : IViewModelBase, INotifyPropertyChanged
    {
        ICommand ShowAppWebPageCommand { get; }
    }
}

/*
 * Holds the popup's title, content and visibility as change-notifying properties kept through the
 * base class's Get and Set. The close command only clears IsActive, the same flag the popup
 * service sets and its timer clears.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.ApplicationWindow.Information.Private
{
    [SingleInstance]
    internal class NotificationPopupViewModel : ViewModelBase, INotificationPopupViewModel
    {
        public NotificationPopupViewModel()
        {
            ClosePopupCommand = new RelayCommand(ExecuteClosePopup);
        }

        public string Title
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string Content
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public RelayCommand ClosePopupCommand { get; }

        public bool IsActive
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The service's timer keeps running after this; its elapse later sets IsActive to false
        /// again, which changes nothing.
        /// </summary>
        private void ExecuteClosePopup()
        {
            IsActive = false;
        }
    }
}

/*
 * View model that exposes the app link items passed at construction for a list display. The
 * private setter keeps the sequence fixed after construction.
 */
using System.Collections.Generic;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Sites.LogIn.Private.WebApps
{
	internal class AvailableAppsControlViewModel : ViewModelBase
    {
        public AvailableAppsControlViewModel(IEnumerable<IAppLinkItemViewModel> appLinkItems)
        {
            AppLinkItems = appLinkItems;
        }

        public IEnumerable<IAppLinkItemViewModel> AppLinkItems
        {
            get => Get<IEnumerable<IAppLinkItemViewModel>>();
            private set => Set(value);
        }
    }
}

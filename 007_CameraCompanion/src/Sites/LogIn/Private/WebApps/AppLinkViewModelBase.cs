/*
 * Base view model for an app link: a derived class supplies the address, and the bound command
 * logs it and asks the shell to open it.
 */
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Common.OS;

namespace CameraCompanion.Sites.LogIn.Private.WebApps
{
	internal abstract class AppLinkViewModelBase : ViewModelBase, IAppLinkItemViewModel
    {
		private readonly IShell shell;

        /// <summary>
        /// When overriden, returns the address to the site.
        /// </summary>
        protected abstract string GetWebAddress();

        protected AppLinkViewModelBase(IShell shell)
        {
            this.shell = shell;
            // The command wraps the method rather than a stored address, so GetWebAddress is read
            // again each time it executes.
            ShowAppWebPageCommand = new RelayCommandAsync(ShowAppWebPageAsync);
        }

        public ICommand ShowAppWebPageCommand
        {
            get => Get<ICommand>();
            private set => Set(value);
        }

        private System.Threading.Tasks.Task ShowAppWebPageAsync()
        {
            var webAddress = GetWebAddress();

            Log.Info("ControlEvent - Showing app webpage: {0}", webAddress);

            // The shell's task is returned rather than awaited, so the returned task carries the
            // shell's completion and any failure.
            return shell.StartAsync(webAddress);
        }
    }
}

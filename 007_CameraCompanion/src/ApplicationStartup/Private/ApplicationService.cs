using System.Windows;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.ApplicationUpdate;
using CameraCompanion.ApplicationWindow;
using CameraCompanion.Session;

namespace CameraCompanion.ApplicationStartup.Private
{
    /// <summary>
    /// Shows the main window with its view model and starts the update service. The auto-started
    /// plugins are started by the initial window content; stopping disposes them with the rest.
    /// </summary>
    [SingleInstance]
    internal class ApplicationService : IApplicationService
    {
        private readonly IMainWindowViewModel mainWindowViewModel;
        private readonly IAutoStartedPluginRunner autoStartedPluginRunner;
        private readonly IUpdateService updateService;
        private readonly ISiteSessionService siteSessionService;
        private MainWindow mainWindow;

        public ApplicationService(IMainWindowViewModel mainWindowViewModel, IAutoStartedPluginRunner autoStartedPluginRunner,
            IUpdateService updateService, ISiteSessionService siteSessionService)
        {
            this.mainWindowViewModel = mainWindowViewModel;
            this.autoStartedPluginRunner = autoStartedPluginRunner;
            this.updateService = updateService;
            this.siteSessionService = siteSessionService;
        }

        public void Start(string[] args)
        {
            Log.Info("Starting with arguments: {0}", string.Join(" ", args));
            updateService.Start();

            mainWindow = new MainWindow { DataContext = mainWindowViewModel };
            Application.Current.MainWindow = mainWindow;
            mainWindow.Show();
        }

        public void Stop()
        {
            if (mainWindow != null)
            {
                mainWindowViewModel.SaveMainWindowProperties();
            }

            autoStartedPluginRunner.Dispose();
            updateService.Dispose();
        }

        /// <summary>
        /// Ends the site session, which cancels the work that the session-ending cancellation
        /// sources guard; Windows is let to end its session.
        /// </summary>
        public void HandleSessionEnding(ref bool cancel)
        {
            Log.Info("Windows session is ending");
            siteSessionService.EndSession();
        }
    }
}

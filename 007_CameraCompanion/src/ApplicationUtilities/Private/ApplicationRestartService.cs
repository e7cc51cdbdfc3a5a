/*
 * Restarts the program with extra arguments, and the path it takes depends on whether the program
 * runs as an installed app. Blank arguments are dropped first. For an installed app, the restart
 * is handed to the update service, and the main window closes only if that call returns true.
 * Otherwise the current executable is relaunched directly with its earlier arguments, and the WPF
 * application shuts down.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.ApplicationUpdate;
using CameraCompanion.ApplicationWindow;
using Common.Mediating;

namespace CameraCompanion.ApplicationUtilities.Private
{
    internal class ApplicationRestartService : IApplicationRestartService
    {
        private readonly IUpdateService updateService;
        /// <summary>
        /// Lazy, so the main window view model is resolved only when an installed restart is
        /// accepted.
        /// </summary>
        private readonly Lazy<IMainWindowViewModel> mainWindowViewModel;

        public ApplicationRestartService(IUpdateService updateService, Lazy<IMainWindowViewModel> mainWindowViewModel)
        {
            this.updateService = updateService;
            this.mainWindowViewModel = mainWindowViewModel;
        }
        
        public async Task RestartApplicationAsync(params string[] additionalArguments)
        {
            additionalArguments = additionalArguments.Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();

            if (!updateService.IsInstalledApp)
            {
                RestartNotInstalledApplication(additionalArguments);
                return;
            }

            if (await updateService.RestartAppWhenExitedAsync(additionalArguments))
            {
                mainWindowViewModel.Value.CloseCommand.Execute(null);
            }
        }

        private static void RestartNotInstalledApplication(params string[] additionalArguments)
        {
            var arguments = CommandLineArgumentRetrieverForRestart.Get().Concat(additionalArguments);

            // Each argument is wrapped in quotes so that a value containing spaces stays one
            // argument.
            arguments = arguments.Select(x => "\"" + x + "\"");

            var argumentsStr = string.Join(" ", arguments);

            Log.Debug($"Restarting application in debug with arguments: {argumentsStr}.");
            Process.Start(Environment.ProcessPath, argumentsStr);
            System.Windows.Application.Current.Shutdown();
        }
    }
}

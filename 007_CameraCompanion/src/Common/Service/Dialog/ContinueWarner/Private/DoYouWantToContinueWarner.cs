/*
 * Asks a yes/no warning question in a message box that records telemetry text and defaults to No.
 * It returns true only when the user picks Yes, and any other result yields false.
 */
using System.Windows;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Common.Telemetering;

namespace CameraCompanion.Common.Service.Dialog.ContinueWarner.Private
{
    internal class DoYouWantToContinueWarner : IDoYouWantToContinueWarner
    {
        private readonly IViewService viewService;

        public DoYouWantToContinueWarner(IViewService viewService)
        {
            this.viewService = viewService;
        }

        public bool Warn(string title, string message, string telemetryText)
        {
            return viewService.ShowMessageBoxWithTelemetry(
                message,
                title,
                MessageBoxButton.YesNo,
                MessageBoxImage.Warning,
                MessageBoxResult.No,
                telemetryText
            ) == MessageBoxResult.Yes;
        }
    }
}

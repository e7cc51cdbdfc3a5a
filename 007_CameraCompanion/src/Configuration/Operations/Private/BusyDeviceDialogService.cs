/*
 * Shows a warning message box that lists the names of busy devices, and reports whether the box
 * was shown. Nothing is shown when the error overlay already has an error to show, or when the
 * name lookup finds no names. Otherwise the text is a resource message followed by one device name
 * per line, and the view service shows it with a telemetry tag.
 */
namespace CameraCompanion.Configuration.Operations.Private
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using global::Common;
    using global::Common.Telemetering;
    using ApplicationWindow.Error;
    using Devices.Name;

    internal class BusyDeviceDialogService : IBusyDeviceDialogService
    {
        private readonly INameService nameService;
        private readonly IViewService viewService;
        /// <summary>
        /// Lazy, so the error overlay service is only resolved the first time a dialog is
        /// requested.
        /// </summary>
        private readonly System.Lazy<IErrorOverlayService> errorOverlayService;

        public BusyDeviceDialogService(INameService nameService, IViewService viewService, System.Lazy<IErrorOverlayService> errorOverlayService)
        {
            this.nameService = nameService;
            this.viewService = viewService;
            this.errorOverlayService = errorOverlayService;
        }

        public bool ShowDeviceIsBusyDialog(IEnumerable<SerialNumber> serialNumbers)
        {
            if (errorOverlayService.Value.AnyErrorToShow)
            {
                return false;
            }

            var deviceNames = nameService.GetNamesForDevices(serialNumbers);

            if (!deviceNames.Any())
            {
                return false;
            }

            Log.Info($"Showing ongoing blocking operation dialog. Cancel application close request.");

            // The message ends with its own newline, and AppendLine ends each name with one, so
            // two names give three lines of text and a trailing newline.
            var content = new StringBuilder(Properties.Resources.OngoingMaintenanceOperationsDialogMessage + "\n");
            foreach (var deviceName in deviceNames)
            {
                content.AppendLine(deviceName);
            }

            viewService.ShowMessageBoxWithTelemetry(
                content.ToString(),
                Properties.Resources.OngoingMaintenanceOperationsDialogCaption,
                MessageBoxButton.OK,
                MessageBoxImage.Warning,
                TelemetryResources.OngoingMaintenance);

            return true;
        }
    }
}

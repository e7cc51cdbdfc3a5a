using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CameraCompanion.OfflineMode.OfflineTelemetry
{
    /// <summary>
    /// First call saves the site when entering an offline site.
    /// Second call saves the restart when the restart button was pressed.
    /// Third call saves access results.
    /// </summary>
    public interface IOfflineTelemetryService
    {
        /// <summary>
        /// Sends the saved telemetry; the Save methods only store it.
        /// </summary>
        Task SendTelemetryAsync();

        Task SaveEnterOfflineSiteAsync();

        Task SaveRestartOfflineAsync();

        /// <summary>
        /// Records one accessibility result per device that was checked.
        /// </summary>
        Task SaveAccessResultsAsync(List<DeviceAccessibility> deviceAccessibilities);

        Task SaveExceptionAsync(string typeOfException, string version, Exception exception);
    }
}

/*
 * Writes a system report in one of two ways: the user picks a file for an owning view model, or
 * the report goes to a given file name. The second way returns success and can open Explorer.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.ApplicationWindow.SystemReport
{
    /// <summary>
    /// Writes a system report.
    /// </summary>
    internal interface ISystemReportService
    {
        Task ChooseFileAndGenerateSystemReportAsync(IViewModelBase owner);

        Task<bool> GenerateSystemReportAsync(string fileName, CancellationToken ct, bool openExplorer = true);
    }
}

/*
 * Contract for writing a DxDiag report to the given file path asynchronously.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.ApplicationWindow.SystemReport.Private
{
    internal interface IDxDiagReport
    {
        Task CreateReportAsync(string outputFilePath, CancellationToken ct);
    }
}

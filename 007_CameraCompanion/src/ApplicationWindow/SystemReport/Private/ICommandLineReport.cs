/*
 * Contract for a named report that runs a command with arguments and writes the output to a file.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.ApplicationWindow.SystemReport.Private
{
    internal interface ICommandLineReport
    {
        Task CreateReportAsync(string reportName, string command, string arguments, string outputFilePath, CancellationToken ct);
    }
}

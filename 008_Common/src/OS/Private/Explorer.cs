/*
 * Opens Windows Explorer at a folder, or with an item selected, by starting "Explorer" through
 * IShell with a /root or /select argument. Paths must be non-blank and are quoted before use.
 */
using System.Diagnostics;
using System.Globalization;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;

namespace Common.OS.Private
{
    internal class Explorer : IExplorer
    {
        private const string ExplorerCommand = "Explorer";
        private const string OpenArgumentFormat = @"/root,{0}";
        private const string SelectArgumentFormat = @"/select,{0}";

        private readonly IShell shell;

        public Explorer(IShell shell)
        {
            this.shell = shell;
        }

        public Task OpenAsync(string path)
        {
            Parameter.RequiresNotNullOrWhiteSpace(path);
            return OpenExplorerAsync(path, OpenArgumentFormat);
        }

        public Task OpenAndSelectAsync(string path)
        {
            Parameter.RequiresNotNullOrWhiteSpace(path);
            return OpenExplorerAsync(path, SelectArgumentFormat);
        }

        private async Task OpenExplorerAsync(string path, string argument)
        {
            // Double quotes are removed from the path and the result is wrapped in quotes.
            // Example: C:\My "Dir" becomes /select,"C:\My Dir", so spaces stay in one argument.
            string command = string.Format(CultureInfo.InvariantCulture, argument, '"' + path.Replace("\"", string.Empty) + '"');
            await shell.StartAsync(ExplorerCommand, command, ProcessWindowStyle.Normal);
        }
    }
}

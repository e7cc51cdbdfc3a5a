/*
 * Starts a command with optional arguments and a window style, reporting a bool result.
 */
using System.Diagnostics;
using System.Threading.Tasks;

namespace Common.OS
{
    public interface IShell
    {
        Task<bool> StartAsync(string command, string arguments = "", ProcessWindowStyle windowStyle = ProcessWindowStyle.Normal);
    }
}

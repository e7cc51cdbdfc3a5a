/*
 * Internal process-start abstraction that takes a ProcessStartInfo and returns a bool.
 */
using System.Diagnostics;

namespace Common.OS.Private
{
    internal interface IProcess
    {
        bool Start(ProcessStartInfo startInfo);
    }
}

/*
 * Defines the offline command-line switch and decides from the process arguments whether offline
 * mode is on.
 */
using System;
using System.Linq;

namespace CameraCompanion.OfflineMode
{
    public static class OfflineModeConstants
    {
        public const string OfflineModeCommandLineArgument = "--offline";

        /// <summary>
        /// The value is computed once, when the type is initialized. A match must be exact and
        /// case-sensitive, so "--Offline" or "--offline=true" leaves it false.
        /// </summary>
        public static bool IsOfflineModeEnabled { get; } =
            Environment.GetCommandLineArgs().Any(arg => arg == OfflineModeCommandLineArgument);
    }
}

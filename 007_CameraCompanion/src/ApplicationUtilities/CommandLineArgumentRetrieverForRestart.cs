/*
 * Returns the current process's arguments for reuse on restart. It drops the executable path and
 * removes every --offline and --autoEnterSite argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CameraCompanion.ApplicationUtilities
{
    public static class CommandLineArgumentRetrieverForRestart
    {
        public static IEnumerable<string> Get()
        {
            return Environment.GetCommandLineArgs().Skip(1).Where(arg => arg != "--offline" && arg != "--autoEnterSite").ToArray();
        }
    }
}

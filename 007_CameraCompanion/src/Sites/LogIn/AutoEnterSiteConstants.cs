using System;
using System.Linq;

namespace CameraCompanion.Sites.LogIn
{
    /// <summary>
    /// This class handle Auto enter site, where user can enter from
    /// command line argumnet without click Enter.
    /// </summary>
    public static class AutoEnterSiteConstants
    {
        public const string AutoEnterSiteCommandLineArgument = "--autoEnterSite";
        
        /// <summary>
        /// Read once when the type is first used. The switch must match exactly, with the same
        /// casing and no "=value" suffix.
        /// </summary>
        public static bool IsAutoEnterSiteEnabled { get; } = 
            Environment.GetCommandLineArgs().Any(arg => arg == AutoEnterSiteCommandLineArgument);
    }

}

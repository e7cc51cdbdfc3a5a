/*
 * Wraps the entry assembly's FileVersionInfo in an AssemblyInfo product setting. It uses the
 * executing assembly when GetEntryAssembly returns null.
 */
using System.Diagnostics;
using System.Reflection;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class VersionInfo : ProductSetting<AssemblyInfo>, IVersionInfo
    {
        public VersionInfo()
            : base(new AssemblyInfo(FileVersionInfo.GetVersionInfo(
                (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location)))
        {
        }
    }
}

/*
 * Takes the product version from the entry assembly's file version info, or from the executing
 * assembly's when there is no entry assembly.
 */
using System.Diagnostics;
using System.Reflection;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class ProductVersion : ProductSetting<string>, IProductVersion
    {
        public ProductVersion()
            : base(FileVersionInfo.GetVersionInfo((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location).ProductVersion)
        {
        }
    }
}

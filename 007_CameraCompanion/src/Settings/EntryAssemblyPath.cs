/*
 * Exposes, as a product setting, the directory of the entry assembly. When GetEntryAssembly
 * returns null, it falls back to the executing assembly's location.
 */
using System.IO;
using System.Reflection;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class EntryAssemblyPath : ProductSetting<string>, IEntryAssemblyPath
    {
        public EntryAssemblyPath()
            : base(Path.GetDirectoryName(
                    (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location))
        {
        }
    }
}

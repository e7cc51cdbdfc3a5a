/*
 * Reads product and file version strings from assembly metadata. IsReleaseCandidate is hard-wired
 * to true.
 */
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Common.Telemetry;

public class ProductVersionProvider : IProductVersionProvider
{
    public bool IsReleaseCandidate => true;

    public string GetProductVersion()
    {
        // The entry assembly can be null, and then the whole chain yields null.
        var informationalVersionAttributes = Assembly.GetEntryAssembly()?.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false) as AssemblyInformationalVersionAttribute[];
        // Returns the informational version, or "Unknown" when there is no entry assembly or no
        // such attribute.
        return informationalVersionAttributes?.SingleOrDefault()?.InformationalVersion ?? "Unknown";
    }

    public string GetFileVersion()
    {
        // This uses the executing assembly rather than the entry assembly, so it reports this
        // library's file version.
        return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
    }
}

/*
 * Pairs a .NET version string with its release string, both read-only.
 */
namespace Common.Telemetry;

public class DotNetVersion
{
    public DotNetVersion(string version, string release)
    {
        Version = version;
        Release = release;
    }

    public string Version { get; }
    public string Release { get; }
}

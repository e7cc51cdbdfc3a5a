/*
 * Gives the product and file version strings and whether the build is a release candidate.
 */
namespace Common.Telemetry
{
    public interface IProductVersionProvider
    {
        bool IsReleaseCandidate { get; }
        string GetProductVersion();

        string GetFileVersion();
    }
}

/*
 * Exposes one read-only ResolvedSchemeResult and declares no method that triggers resolution.
 */
using System.Security.Policy;

namespace CameraCompanion.OfflineMode.SchemeResolver
{
    interface ISchemeResolverService
    {
        ResolvedSchemeResult ResolvedSchemeResult { get; }
    }
}

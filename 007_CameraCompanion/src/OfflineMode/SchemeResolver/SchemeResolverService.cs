/*
 * Picks the scheme and port by asking the shared offline state each time ResolvedSchemeResult is
 * read: offline mode gives HTTPS on 443, and otherwise HTTP on 80.
 */
using CameraCompanion.Common.Constants;

namespace CameraCompanion.OfflineMode.SchemeResolver
{
    internal class SchemeResolverService : ISchemeResolverService
    {
        private readonly IOfflineState offlineState;

        public SchemeResolverService(IOfflineState offlineState)
        {
            this.offlineState = offlineState;
        }

        public ResolvedSchemeResult ResolvedSchemeResult
        {
            get
            {
                if (offlineState.IsOfflineMode)
                {
                    return OfflineScheme;
                }

                return DefaultScheme;
            } 
        }

        /// <summary>
        /// Each of these expression-bodied statics builds a new result on every access, so no
        /// caller gets an instance another caller already holds.
        /// </summary>
        static ResolvedSchemeResult DefaultScheme => new ResolvedSchemeResult(ProtocolScheme.Http, 80);

        static ResolvedSchemeResult OfflineScheme => new ResolvedSchemeResult(ProtocolScheme.Https, 443);
    }
}

/*
 * Declares a thumbprint store keyed by serial number, with add-or-update, removal, lookup, a
 * presence check, listing and clearing.
 */
using System.Collections.Generic;
using Common;

namespace CameraCompanion.OfflineMode
{
    /// <summary>
    /// In memory cache for server certificated thumbprints. 
    /// </summary>
    public interface IThumbprintCertificateCache
    {
        void AddOrUpdate(SerialNumber serialNumber, string thumbprint);
        
        void TryRemove(SerialNumber serialNumber);
        
        string TryGet(SerialNumber serialNumber);

        bool HasThumbprint(SerialNumber serialNumber);

        /// <summary>
        /// Yields the thumbprint strings only, without their serial numbers.
        /// </summary>
        IEnumerable<string> GetThumbprints();
        
        void Clear();
    }
}

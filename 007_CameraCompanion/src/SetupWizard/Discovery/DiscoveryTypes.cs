/*
 * Flags selecting discovery protocols; distinct bits let Bonjour | Ssdp combine as 3.
 */
using System;

namespace CameraCompanion.SetupWizard.Discovery
{
    /// <summary>
    /// Discovery types.
    /// </summary>
    [Flags]
    public enum DiscoveryTypes
    {
        Bonjour = 1,
        Ssdp = 2,
    }
}

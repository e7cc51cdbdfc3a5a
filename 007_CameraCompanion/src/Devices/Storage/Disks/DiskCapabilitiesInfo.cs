using System.Collections.Generic;
using System.Collections.Immutable;
using Telvonex.Vapix.Disks;

namespace CameraCompanion.Devices.Storage.Disks
{
    /// <summary>
    /// Information about disks and their capabilities for a <see cref="CameraCompanion.Device"/>
    /// </summary>
    public class DiskCapabilitiesInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiskCapabilitiesInfo"/> class.
        /// </summary>
        public DiskCapabilitiesInfo(
            IReadOnlyDictionary<Disk, DiskCapabilities> diskCapabilities,
            bool successfullyRetrievedDisks)
        {
            DiskCapabilities = diskCapabilities;
            // Disks is copied from the dictionary keys, so it always lists exactly the disks
            // present in DiskCapabilities.
            Disks = diskCapabilities.Keys.ToImmutableArray();
            // False for the default placeholder; an empty DiskCapabilities alone does not show
            // whether retrieval failed.
            SuccessfullyRetrievedDisks = successfullyRetrievedDisks;
        }

        /// <summary>
        /// Gets the disk capabilities for every disk it was able to get them for.
        /// </summary>
        public IReadOnlyDictionary<Disk, DiskCapabilities> DiskCapabilities { get; }

        /// <summary>
        /// Gets a value indicating whether the information about disks (such as OverallHealth, Wear, etc) was successfully retrieved for all
        /// disks for a device.
        /// </summary>
        public bool SuccessfullyRetrievedDisks { get; }

        /// <summary>
        /// Gets a value containing all available disks for a device.
        /// </summary>
        public IImmutableList<Disk> Disks { get; }
    }
}

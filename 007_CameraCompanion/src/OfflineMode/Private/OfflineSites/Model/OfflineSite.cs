using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace CameraCompanion.OfflineMode.Private.OfflineSites.Model
{
    /// <summary>
    /// A site as stored for offline use: its id, name and the devices with their local
    /// credentials. Stored as JSON by OfflineSerializer.
    /// </summary>
    internal sealed class OfflineSite
    {
        public OfflineSite(string id, string name, IList<OfflineDevice> devices)
        {
            Parameter.RequiresNotNull(devices, nameof(devices));

            Id = id;
            Name = name;
            Devices = devices;
        }

        public string Id { get; }

        public string Name { get; }

        public IList<OfflineDevice> Devices { get; }
    }
}

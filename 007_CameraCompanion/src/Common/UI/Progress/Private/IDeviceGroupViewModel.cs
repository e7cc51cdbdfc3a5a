/*
 * Exposes the devices of a group as a sequence of strings.
 */
using System.Collections.Generic;

namespace CameraCompanion.Common.UI.Progress.Private
{
    public interface IDeviceGroupViewModel
    {
        IEnumerable<string> Devices { get; }
    }
}

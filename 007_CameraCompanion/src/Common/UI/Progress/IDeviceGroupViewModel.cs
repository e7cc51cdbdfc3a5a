using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Common.UI.Progress
{
    internal interface IDeviceGroupViewModel
    {
        string GroupName { get; }

        IEnumerable<string> Devices { get; }
    }
}

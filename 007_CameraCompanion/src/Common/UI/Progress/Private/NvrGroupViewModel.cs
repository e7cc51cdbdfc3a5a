/*
 * Holds a list of device names under the recorders heading, as one group in the extended error
 * dialog. The dialog uses it for PritaRo devices.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Common.UI.Progress.Private
{
    internal class NvrGroupViewModel : IDeviceGroupViewModel
    {
        public NvrGroupViewModel(IEnumerable<string> devices)
        {
            Parameter.RequiresNotNull(devices);

            this.Devices = devices;
        }

        public string GroupName => Properties.Resources.ErrorDialog_Recorders;

        public IEnumerable<string> Devices { get; }
    }
}

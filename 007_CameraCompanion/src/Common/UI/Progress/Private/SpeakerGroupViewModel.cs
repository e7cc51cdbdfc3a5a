/*
 * Holds a list of device names under the speakers heading, as one group in the extended error
 * dialog; the given sequence is stored as passed in.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Common.UI.Progress.Private
{
    internal class SpeakerGroupViewModel : IDeviceGroupViewModel
    {
        public SpeakerGroupViewModel(IEnumerable<string> devices)
        {
            Parameter.RequiresNotNull(devices);

            this.Devices = devices;
        }

        public string GroupName => Properties.Resources.ErrorDialog_Speakers;

        public IEnumerable<string> Devices { get; }
    }
}

/*
 * Models one PoE port row: a port number set once, and a description rebuilt from the names of the
 * devices on that port each time UpdateDeviceNames runs.
 */
using System.Collections.Immutable;
using System.Linq;
using Telvonex.UI.Mvvm;
using CameraCompanion.Properties;

namespace CameraCompanion.Devices.Nvr.Poe.Private
{
    internal sealed class PoePortViewModel : ViewModelBase, IPoePortViewModel
    {
        public PoePortViewModel(uint portNumber, IImmutableList<string> deviceNames)
        {
            PortNumber = portNumber;
            UpdateDeviceNames(deviceNames);
        }

        public uint PortNumber
        {
            get { return Get<uint>(); }
            private set { Set(value); }
        }

        public string PortDescription
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        public void UpdateDeviceNames(IImmutableList<string> deviceNames)
        {
            // For port 3 with names A and B, this yields the RestartPoePort text formatted with 3,
            // followed by " - A, B". An empty list leaves a trailing " - ".
            PortDescription = Resources.RestartPoePort.FormatUI(PortNumber) + " - " + string.Join(", ", deviceNames);
        }

    }
}

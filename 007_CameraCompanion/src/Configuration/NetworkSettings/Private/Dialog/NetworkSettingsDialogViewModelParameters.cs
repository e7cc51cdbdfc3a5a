/*
 * Immutable snapshot of a device's network settings, used to seed the dialog view model; the
 * constructor checks every string before storing it.
 */
using Telvonex.Core.Contracts;

namespace CameraCompanion.Configuration.NetworkSettings.Private.Dialog
{
    internal class NetworkSettingsDialogViewModelParameters
    {
        public string CurrentIpv4Address { get; }
        public bool UseDhcp { get; }
        public string InitialStaticIpAddress { get; }
        public string SubnetMask { get; }
        public string DefaultRouter { get; }

        public NetworkSettingsDialogViewModelParameters(string currentIpv4Address, bool useDhcp, string initialStaticIpAddress, string subnetMask, string defaultRouter)
        {
            // The current address must contain visible text, while the other three strings need
            // only be non-null, so an empty subnet mask or router is accepted.
            Parameter.RequiresNotNullOrWhiteSpace(currentIpv4Address);
            Parameter.RequiresNotNull(initialStaticIpAddress);
            Parameter.RequiresNotNull(subnetMask);
            Parameter.RequiresNotNull(defaultRouter);

            this.CurrentIpv4Address = currentIpv4Address;
            this.UseDhcp = useDhcp;
            this.InitialStaticIpAddress = initialStaticIpAddress;
            this.SubnetMask = subnetMask;
            this.DefaultRouter = defaultRouter;
        }
    }
}

/*
 * Holds the editable network settings shown in the dialog and checks them when the user confirms.
 * The values are copied once from a parameters object in the constructor. When static addressing
 * is chosen and the address differs from the device's current one, OnOkAsync asks the address
 * availability service about it. If the result is Available, it shows a warning and returns false.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Properties;
using Common.Help;
using Telvonex.UI.Mvvm;
using System.Threading.Tasks;
using System.Windows;
using Common.NetUtilities.AddressAvailability;

namespace CameraCompanion.Configuration.NetworkSettings.Private.Dialog
{
    internal class NetworkSettingsDialogViewModel : HelpEnabledDialogViewModelBase, INetworkSettingsDialogViewModel
    {
        /// <summary>
        /// Each property is kept in the base class's value store through Get and Set, keyed by the
        /// property name; UseDhcp decides whether the static address is checked at all.
        /// </summary>
        public bool UseDhcp
        {
            get => Get<bool>(nameof(UseDhcp));
            set => Set(value, nameof(UseDhcp));
        }


        public string StaticIpAddress
        {
            get => Get<string>(nameof(StaticIpAddress));
            set => Set(value, nameof(StaticIpAddress));
        }
        public string SubnetMask
        {
            get => Get<string>(nameof(SubnetMask));
            set => Set(value, nameof(SubnetMask));
        }
        public string DefaultRouter
        {
            get => Get<string>(nameof(DefaultRouter));
            set => Set(value, nameof(DefaultRouter));
        }

        /// <summary>
        /// Address the device has now; a static address equal to it skips the availability query.
        /// </summary>
        private readonly string currentIpv4Address;
        private readonly IAddressAvailabilityService addressAvailabilityService;
        private readonly IViewService viewService;

        public NetworkSettingsDialogViewModel(NetworkSettingsDialogViewModelParameters parameters,
            IHelpService helpService,
            IAddressAvailabilityService addressAvailabilityService,
            IViewService viewService) : base(HelpId.TelvonexCameraCompanionNetworkSettingsDialog, helpService)
        {
            this.addressAvailabilityService = addressAvailabilityService;
            this.viewService = viewService;
            // Checked after the services are stored but before any parameter is read, so a null
            // parameters object fails before any property is set.
            Parameter.RequiresNotNull(parameters);

            this.currentIpv4Address = parameters.CurrentIpv4Address;
            this.UseDhcp = parameters.UseDhcp;
            this.StaticIpAddress = parameters.InitialStaticIpAddress;
            this.SubnetMask = parameters.SubnetMask;
            this.DefaultRouter = parameters.DefaultRouter;
        }

        /// <summary>
        /// Returns false only when static addressing is chosen and the warning was shown; with DHCP
        /// no query is made and the result is true.
        /// </summary>
        protected override async Task<bool> OnOkAsync()
        {
            if (!this.UseDhcp && await this.WarnIfAddressNotAvailableAsync())
                return false;

            return true;
        }

        private async Task<bool> WarnIfAddressNotAvailableAsync()
        {
            var addressUnchanged = this.currentIpv4Address == this.StaticIpAddress;
            // Only a host answering at the address (Available) blocks; any other availability result lets the
            // change through.
            var addressAvailable = addressUnchanged || 
                                    AvailabilityResult.Available != await this.addressAvailabilityService.IsAddressAvailableAsync(this.StaticIpAddress);
            
            // Returning true signals that the warning was shown, which OnOkAsync turns into a
            // false result.
            if (!addressAvailable)
            {
                this.viewService.ShowMessageBox(Resources.NetworkSettings_IpAddressInUse, Resources.NetworkSettings_Title, icon: MessageBoxImage.Warning);
                return true;
            }
            return false;
        }
    }
}

/*
 * A window view model with four editable properties: a DHCP switch and, as text, a static address,
 * subnet mask and default router.
 */
using Telvonex.UI.Mvvm;
namespace CameraCompanion.Configuration.NetworkSettings.Private.Dialog
{
    internal interface INetworkSettingsDialogViewModel : IWindowViewModelBase
    {
        bool UseDhcp { get; set; }

        string StaticIpAddress { get; set; }

        string SubnetMask { get; set; }

        string DefaultRouter { get; set; }
    }
}

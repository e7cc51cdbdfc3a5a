using System.Windows.Controls;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    /// <summary>
    /// The devices that have a firmware upgrade (AvailableUpgradesViewModel).
    /// </summary>
    internal partial class AvailableUpgradesView : UserControl
    {
        public AvailableUpgradesView()
        {
            InitializeComponent();
        }
    }
}

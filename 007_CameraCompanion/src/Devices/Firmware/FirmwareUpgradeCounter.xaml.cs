/*
 * Code-behind for a XAML view that only loads its markup on construction.
 */
namespace CameraCompanion.Devices.Firmware
{
    public partial class FirmwareUpgradeCounter
    {
        public FirmwareUpgradeCounter()
        {
            InitializeComponent();
        }
    }
}

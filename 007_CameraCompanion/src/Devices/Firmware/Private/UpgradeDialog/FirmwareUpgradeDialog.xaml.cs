namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    /// <summary>
    /// Interaction logic for FirmwareUpgradeDialog.xaml
    /// </summary>
    internal partial class FirmwareUpgradeDialog
    {
        public FirmwareUpgradeDialog()
        {
            InitializeComponent();
        }
    }
}

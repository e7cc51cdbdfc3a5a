using System.Windows;

namespace CameraCompanion.Devices.TimeSettings.Private.TimeDialog
{
    /// <summary>
    /// Interaction logic for TimeSettingsDialog.xaml
    /// </summary>
    internal partial class TimeSettingsDialog
    {
        /// <summary>
        /// Code-behind has no logic; the dialog is driven entirely by its view model.
        /// </summary>
        public TimeSettingsDialog()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the network settings dialog window, whose constructor only loads the
 * XAML-defined content through InitializeComponent.
 */
using System.Windows;

namespace CameraCompanion.Configuration.NetworkSettings.Private.Dialog
{
    /// <summary>
    /// Interaction logic for NetworkSettingsDialog.xaml
    /// </summary>
    internal partial class NetworkSettingsDialog : Window
    {
        public NetworkSettingsDialog()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the secure-devices page; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace CameraCompanion.SetupWizard.SecureDevices
{
    /// <summary>
    /// Interaction logic for SecureDevicesWizardPage.xaml
    /// </summary>
    public partial class SecureDevicesWizardPage : UserControl
    {
        public SecureDevicesWizardPage()
        {
            InitializeComponent();
        }
    }
}

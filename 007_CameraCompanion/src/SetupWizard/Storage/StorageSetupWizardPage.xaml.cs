/*
 * Code-behind of the storage page of the setup wizard; its constructor only loads the XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace CameraCompanion.SetupWizard.Storage
{
    /// <summary>
    /// Interaction logic for StorageSetupWizardPage.xaml
    /// </summary>
    internal partial class StorageSetupWizardPage : UserControl
    {
        public StorageSetupWizardPage()
        {
            InitializeComponent();
        }
    }
}

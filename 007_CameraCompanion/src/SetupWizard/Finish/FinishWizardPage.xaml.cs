using System.Windows.Controls;

namespace CameraCompanion.SetupWizard.Finish
{
    /// <summary>
    /// Interaction logic for FinishWizardPage.xaml
    /// </summary>
    internal partial class FinishWizardPage : UserControl
    {
        public FinishWizardPage()
        {
            InitializeComponent();
        }
    }
}

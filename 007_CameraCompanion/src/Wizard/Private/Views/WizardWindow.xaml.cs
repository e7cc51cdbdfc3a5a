/*
 * Code-behind for the wizard window; its constructor only loads the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace CameraCompanion.Wizard.Private.Views
{
    /// <summary>
    /// Interaction logic for WizardWindow.xaml
    /// </summary>
    internal partial class WizardWindow : Window
    {
        public WizardWindow()
        {
            InitializeComponent();
        }
    }
}

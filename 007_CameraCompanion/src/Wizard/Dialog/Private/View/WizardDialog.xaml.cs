/*
 * Code-behind for the wizard dialog; it only loads the XAML-defined component.
 */
using System.Windows;
using System.Windows.Controls;

namespace CameraCompanion.Wizard.Dialog.Private.View
{
    internal partial class WizardDialog
    {
        public WizardDialog()
        {
            InitializeComponent();
        }
    }
}

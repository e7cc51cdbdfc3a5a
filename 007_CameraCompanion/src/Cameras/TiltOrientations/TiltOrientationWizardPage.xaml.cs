/*
 * Code-behind for the tilt orientation wizard page; only loads its XAML content.
 */
#nullable enable

using System.Windows.Controls;

namespace CameraCompanion.Cameras.TiltOrientations
{
    internal partial class TiltOrientationWizardPage : UserControl
    {
        public TiltOrientationWizardPage()
        {
            InitializeComponent();
        }
    }
}

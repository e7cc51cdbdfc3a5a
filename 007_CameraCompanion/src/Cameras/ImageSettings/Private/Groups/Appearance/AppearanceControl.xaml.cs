/*
 * Code-behind for the appearance group control; its constructor only loads the XAML-defined
 * layout.
 */
using System.Windows.Controls;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Appearance
{
    /// <summary>
    /// Interaction logic for AppearanceControl.xaml
    /// </summary>
    internal partial class AppearanceControl : UserControl
    {
        public AppearanceControl()
        {
            InitializeComponent();
        }
    }
}

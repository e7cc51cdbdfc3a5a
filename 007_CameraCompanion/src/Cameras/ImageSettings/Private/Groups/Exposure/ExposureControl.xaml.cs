/*
 * Code-behind for the exposure group control; its constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Exposure
{
    /// <summary>
    /// Interaction logic for ExposureControl.xaml
    /// </summary>
    internal partial class ExposureControl : UserControl
    {
        public ExposureControl()
        {
            InitializeComponent();
        }
    }
}

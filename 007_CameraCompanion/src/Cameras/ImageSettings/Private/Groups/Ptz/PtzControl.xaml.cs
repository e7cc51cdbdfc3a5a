using System.Windows.Controls;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Ptz
{
    /// <summary>
    /// Interaction logic for PtzControl.xaml
    /// </summary>
    internal partial class PtzControl : UserControl
    {
        public PtzControl()
        {
            InitializeComponent();
        }
    }
}

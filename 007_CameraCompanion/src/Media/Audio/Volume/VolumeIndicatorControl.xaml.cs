/*
 * Code-behind for the volume indicator view; its constructor only loads the XAML through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace CameraCompanion.Media.Audio.Volume
{
    /// <summary>
    /// Interaction logic for VolumeIndicatorControl.xaml
    /// </summary>
    public partial class VolumeIndicatorControl : UserControl
    {
        public VolumeIndicatorControl()
        {
            InitializeComponent();
        }
    }
}

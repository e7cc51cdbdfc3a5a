/*
 * WPF code-behind for the audio configuration control; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace CameraCompanion.Media.Audio.Configuration
{
    public partial class AudioConfigurationControl : UserControl
    {
        public AudioConfigurationControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Public code-behind for the video settings view; it only loads its XAML-defined content.
 */
using System.Windows.Controls;
using CameraCompanion.Media.Video.Configuration.Private;

namespace CameraCompanion.Media.Video.Configuration
{
    public partial class VideoSettingsControl : UserControl
    {
        public VideoSettingsControl()
        {
            InitializeComponent();    
        }
    }
}

/*
 * Code-behind of the smooth video view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace CameraCompanion.Video.VideoViewModels.Private
{
    internal partial class SmoothVideoView : UserControl
    {
        public SmoothVideoView()
        {
            InitializeComponent();
        }
    }
}

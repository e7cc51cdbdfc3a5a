/*
 * Code-behind of the simple video view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace CameraCompanion.Video.VideoViewModels.Private
{
    internal partial class SimpleVideoView : UserControl
    {
        public SimpleVideoView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the frame-by-frame toolbar, which only loads its XAML layout.
 */
using System.Windows.Controls;

namespace CameraCompanion.Recordings.Investigation.Private
{
    internal partial class FrameByFrameToolBarControl : UserControl
    {
        public FrameByFrameToolBarControl()
        {
            InitializeComponent();
        }
    }
}

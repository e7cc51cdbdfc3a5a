/*
 * Code-behind for the sequence control; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace CameraCompanion.LiveView.FullScreen.Sequence
{
    internal partial class SequenceControl : UserControl
    {
        public SequenceControl()
        {
            InitializeComponent();
        }
    }
}

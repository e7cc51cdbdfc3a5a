/*
 * Code-behind for the sequence item control; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace CameraCompanion.LiveView.FullScreen.Sequence.Private
{
    internal partial class SequenceItemControl : UserControl
    {
        public SequenceItemControl()
        {
            InitializeComponent();
        }
    }
}

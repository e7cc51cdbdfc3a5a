/*
 * Code-behind for the sequence settings control; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace CameraCompanion.LiveView.FullScreen.Sequence.Private
{
    internal partial class SequenceSettingsControl : UserControl
    {
        public SequenceSettingsControl()
        {
            InitializeComponent();
        }
    }
}

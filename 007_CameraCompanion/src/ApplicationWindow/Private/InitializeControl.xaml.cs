/*
 * Code-behind for a WPF user control; its constructor only loads the control's compiled XAML.
 */
using System.Windows.Controls;

namespace CameraCompanion.ApplicationWindow.Private
{
    internal partial class InitializeControl : UserControl
    {
        public InitializeControl()
        {
            InitializeComponent();
        }
    }
}

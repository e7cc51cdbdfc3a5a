/*
 * Code-behind for the workspace container control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace CameraCompanion.ApplicationWindow.Workspace
{
    public partial class WorkspaceContainerControl : UserControl
    {
        public WorkspaceContainerControl()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace CameraCompanion.Recordings.ToolBar
{
    /// <summary>
    /// Interaction logic for WorkspaceToolBar.xaml
    /// </summary>
    internal partial class WorkspaceToolBar : UserControl
    {
        /// <summary>
        /// No code-behind logic. All content comes from the XAML.
        /// </summary>
        public WorkspaceToolBar()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the available apps control. It only loads the XAML-defined content in its
 * constructor.
 */
using System.Windows.Controls;

namespace CameraCompanion.Sites.LogIn.Private.WebApps
{
    /// <summary>
    /// Interaction logic for AvailableAppsControl.xaml
    /// </summary>
    internal partial class AvailableAppsControl : UserControl
    {
        public AvailableAppsControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the online notification user control; it only loads the layout defined in XAML
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace CameraCompanion.OfflineMode.NotifyOnline
{
    /// <summary>
    /// Interaction logic for OnlineNotificationView.xaml.
    /// </summary>
    public partial class OnlineNotificationView : UserControl
    {
        public OnlineNotificationView()
        {
            InitializeComponent();
        }
    }
}

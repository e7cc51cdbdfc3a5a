/*
 * Code-behind for a WPF user control; its only work is loading the layout defined in its XAML
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace CameraCompanion.Configuration.Notifications.Events.Views
{
    /// <summary>
    /// Interaction logic for EventsCameraView.xaml
    /// </summary>
    public partial class EventsCameraView : UserControl
    {
        public EventsCameraView()
        {
            InitializeComponent();
        }
    }
}

namespace CameraCompanion.Configuration.Notifications.Events.Views
{
    /// <summary>
    /// Interaction logic for NotificationsEventsView.xaml: the cameras that send a notification
    /// type's events.
    /// </summary>
    public partial class NotificationsEventsView
    {
        public NotificationsEventsView()
        {
            InitializeComponent();
        }
    }
}

namespace CameraCompanion.Configuration.Notifications.Schedules.Views
{
    /// <summary>
    /// Interaction logic for NotificationsScheduleView.xaml: a notification type's time slots.
    /// </summary>
    public partial class NotificationsScheduleView
    {
        public NotificationsScheduleView()
        {
            InitializeComponent();
        }
    }
}

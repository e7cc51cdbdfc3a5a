namespace CameraCompanion.Configuration.Notifications.Views
{
    /// <summary>
    /// Interaction logic for NotificationTypeView.xaml: one notification type's cameras and
    /// schedule.
    /// </summary>
    public partial class NotificationTypeView
    {
        public NotificationTypeView()
        {
            InitializeComponent();
        }
    }
}

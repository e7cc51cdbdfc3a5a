namespace CameraCompanion.Configuration.Notifications.Views
{
    /// <summary>
    /// Interaction logic for NotificationsConfigurationView.xaml: the notification types and the
    /// chosen type's settings.
    /// </summary>
    public partial class NotificationsConfigurationView
    {
        public NotificationsConfigurationView()
        {
            InitializeComponent();
        }
    }
}

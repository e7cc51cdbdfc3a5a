namespace CameraCompanion.ApplicationUpdate.Private.ProductUpdating
{
    /// <summary>
    /// Interaction logic for UpdatingNotificationView.xaml
    /// </summary>
    internal partial class UpdatingNotificationView
    {
        public UpdatingNotificationView()
        {
            InitializeComponent();
        }
    }
}

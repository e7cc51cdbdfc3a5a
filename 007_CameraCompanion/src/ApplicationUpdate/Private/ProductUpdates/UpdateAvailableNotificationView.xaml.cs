/*
 * Code-behind for the update-available notification view; its constructor only loads the
 * XAML-defined content of the view.
 */
namespace CameraCompanion.ApplicationUpdate.Private.ProductUpdates
{
    /// <summary>
    /// Interaction logic for UpdateAvailableNotificationView.xaml
    /// </summary>
    internal partial class UpdateAvailableNotificationView
    {
        public UpdateAvailableNotificationView()
        {
            InitializeComponent();
        }
    }
}

namespace CameraCompanion.Configuration.CloudStorage
{
    /// <summary>
    /// Interaction logic for CloudStorageConfigurationView.xaml: each camera's cloud storage, with
    /// its toggle.
    /// </summary>
    public partial class CloudStorageConfigurationView
    {
        public CloudStorageConfigurationView()
        {
            InitializeComponent();
        }
    }
}

namespace CameraCompanion.Configuration.GeneralSettings.Private
{
    internal partial class GeneralSettingsDialog
    {
        /// <summary>
        /// The general settings dialog window; it loads the XAML layout and nothing else.
        /// </summary>
        public GeneralSettingsDialog()
        {
            InitializeComponent();
        }
    }
}

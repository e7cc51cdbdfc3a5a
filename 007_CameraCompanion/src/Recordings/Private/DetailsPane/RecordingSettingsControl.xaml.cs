namespace CameraCompanion.Recordings.Private.DetailsPane
{
    /// <summary>
    /// Interaction logic for RecordingSettingsControl.xaml: a camera's motion or continuous
    /// recording settings in the details pane, with the button that opens the profile dialog.
    /// </summary>
    internal partial class RecordingSettingsControl
    {
        public RecordingSettingsControl()
        {
            InitializeComponent();
        }
    }
}

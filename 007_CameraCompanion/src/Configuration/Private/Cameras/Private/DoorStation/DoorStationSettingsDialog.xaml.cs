namespace CameraCompanion.Configuration.Private.Cameras.Private.DoorStation
{
    internal partial class DoorStationSettingsDialog
    {
        /// <summary>
        /// The door station settings dialog window; it loads the XAML layout and nothing else.
        /// </summary>
        public DoorStationSettingsDialog()
        {
            InitializeComponent();
        }
    }
}

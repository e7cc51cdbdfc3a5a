namespace CameraCompanion.Recordings.Schedules.Private
{
    /// <summary>
    /// Interaction logic for AddEditScheduleDialog.xaml
    /// </summary>
    partial class AddEditScheduleDialog
    {
        public AddEditScheduleDialog()
        {
            InitializeComponent();
        }
    }
}

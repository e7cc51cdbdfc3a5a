namespace CameraCompanion.Recordings.Profiles
{
    /// <summary>
    /// The motion or continuous recording profile dialog that ProfileDialogService shows, in its
    /// plainest form (a window the view service opens with the profile dialog view model).
    /// </summary>
    partial class ProfileDialog
    {
        public ProfileDialog()
        {
            InitializeComponent();
        }
    }
}

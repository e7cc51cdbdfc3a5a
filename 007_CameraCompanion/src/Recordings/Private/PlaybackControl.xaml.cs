namespace CameraCompanion.Recordings.Private
{
    /// <summary>
    /// Interaction logic for PlaybackControl.xaml: the played camera's video and its status overlay.
    /// </summary>
    internal partial class PlaybackControl
    {
        public PlaybackControl()
        {
            InitializeComponent();
        }
    }
}

namespace CameraCompanion.Recordings.Private
{
    /// <summary>
    /// Interaction logic for PlaybackVideoControl.xaml: the element that shows a recording's video.
    /// </summary>
    internal partial class PlaybackVideoControl
    {
        public PlaybackVideoControl()
        {
            InitializeComponent();
        }
    }
}

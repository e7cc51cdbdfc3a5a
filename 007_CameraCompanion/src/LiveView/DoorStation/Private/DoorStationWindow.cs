namespace CameraCompanion.LiveView.DoorStation.Private
{
    using System.Windows;
    using Media.Video;

    /// <summary>
    /// View definition for door station window.
    /// </summary>
    internal partial class DoorStationWindow : Window
    {
        /// <summary>
        /// Creates the door station window and loads its XAML-defined content.
        /// </summary>
        public DoorStationWindow()
        {
            InitializeComponent();
        }
    }
}

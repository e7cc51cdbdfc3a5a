/*
 * Code-behind for the video settings window; it only loads the window's XAML.
 */
using CameraCompanion.Recordings.Profiles.Settings.Private.SplitVideo;
using System.Windows;
using System.Windows.Controls;

namespace CameraCompanion.Recordings.Profiles.Settings
{
    internal partial class VideoSettingsDialog : Window
    {
        public VideoSettingsDialog()
        {
            InitializeComponent();
        }
    }
}

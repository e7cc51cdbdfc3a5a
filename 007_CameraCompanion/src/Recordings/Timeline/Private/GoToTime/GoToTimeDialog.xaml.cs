using System.Windows;

namespace CameraCompanion.Recordings.Timeline.Private.GoToTime {

    /// <summary>
    /// Interaction logic for GoToTimeDialog.xaml
    /// </summary>
    internal partial class GoToTimeDialog : Window {

        /// <summary>
        /// The DataContext is not set here, so the TimeText binding depends on it being assigned
        /// from outside.
        /// </summary>
        public GoToTimeDialog() {
            InitializeComponent();
        }
    }
}

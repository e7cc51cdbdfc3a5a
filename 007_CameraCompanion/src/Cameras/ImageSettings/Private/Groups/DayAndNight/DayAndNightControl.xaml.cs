/*
 * Code-behind for the day-and-night group control; its constructor only loads the XAML-defined
 * layout.
 */
using System.Windows.Controls;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.DayAndNight
{
    /// <summary>
    /// Interaction logic for DayAndNightControl.xaml
    /// </summary>
    internal partial class DayAndNightControl : UserControl
    {
        public DayAndNightControl()
        {
            InitializeComponent();
        }
    }
}

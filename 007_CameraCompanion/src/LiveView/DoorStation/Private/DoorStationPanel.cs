namespace CameraCompanion.LiveView.DoorStation.Private
{
    using System.Windows.Controls;
    
    /// <summary>
    /// View definition for door station control.
    /// </summary>
    internal partial class DoorStationPanel : UserControl
    {
        /// <summary>
        /// Creates the door station panel and loads its XAML-defined content.
        /// </summary>
        public DoorStationPanel()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace CameraCompanion.EventList
{
    public partial class EventListButtonView : UserControl
    {
        public EventListButtonView()
        {
            InitializeComponent();
        }
    }
}

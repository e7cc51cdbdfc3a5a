using System.Windows.Controls;
using System.Windows.Input;
using UIElement = System.Windows.UIElement;

namespace CameraCompanion.Configuration.Notifications.Schedules.Views
{
    public partial class TimeslotView
    {
        public TimeslotView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Our ListBox does not scroll with the mouse wheel because it is nested inside a ScrollViewer.
        /// This is a small workaround to raise an event to pass the event to parent control, which is the ScrollViewer.
        /// Incorporating the change here is less error-prone compared to giving all the ListBox instances a shared event handler.
        /// </summary>
        private void SendMouseWheelEventToParent(object sender, MouseWheelEventArgs e)
        {
            // An event already handled elsewhere is left alone so it is not scrolled twice.
            if (!(sender is ListBox listBox) || e.Handled)
                return;
            // Marking the original handled stops the ListBox from also consuming the wheel.
            e.Handled = true;
            var e2 = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = listBox
            };
            (listBox.Parent as UIElement)?.RaiseEvent(e2);
        }
    }
}

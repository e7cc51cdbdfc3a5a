/*
 * Code-behind for the storage space view. It re-raises mouse wheel input from an inner control on
 * that control's parent, so the wheel can scroll an outer container instead of stopping at the
 * inner one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space
{
    internal partial class StorageSpaceView : UserControl
    {
        public StorageSpaceView()
        {
            InitializeComponent();
        }

        private void ScrollViewer_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Skips events that are already handled, and senders that are not controls.
            if (sender is not Control sourceControl || e.Handled)
            {
                return;
            }

            // Marking the preview event handled keeps the inner control from consuming the wheel.
            e.Handled = true;

            // New MouseWheel args keep the original device, timestamp and delta.
            MouseWheelEventArgs message = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sourceControl
            };

            UIElement parent = sourceControl.Parent as UIElement;
            // Uses the logical parent; if there is none, or it is not a UIElement, the wheel input
            // is dropped, because the original event is already handled.
            parent?.RaiseEvent(message);
        }
    }
}

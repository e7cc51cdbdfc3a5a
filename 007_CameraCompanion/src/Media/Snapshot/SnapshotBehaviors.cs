/*
 * Provides a TakeSnapshot attached property whose string value is a target file path. When the
 * path changes on a loaded element with a non-zero size, an asynchronous save starts. The save
 * only happens for an ICameraControl element: it uses the control's own IControlThumbnailSaver if
 * it has one, otherwise the saver of its PIP window. The outcome goes to the element's DataContext
 * when that is an ISnapshotSubscriber. Success passes the path to SnapshotCompleted, and failure
 * shows an error message box.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace CameraCompanion.Media.Snapshot
{
    using CameraCompanion.Cameras;
    using CameraCompanion.Properties;

    using Telvonex.Core.Contracts.Private;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Logging.Private;

    using static Telvonex.Core.Logging.Log;

    public static class SnapshotBehaviors
    {
        /// <summary>
        /// The callback fires on value changes only, so writing the same path again does not take
        /// another snapshot.
        /// </summary>
        public static readonly DependencyProperty TakeSnapshotProperty = DependencyProperty.RegisterAttached("TakeSnapshot", typeof(string), typeof(SnapshotBehaviors), new PropertyMetadata(TakeSnapshotChanged));

        public static string GetTakeSnapshot(DependencyObject target) => (string)target.GetValue(TakeSnapshotProperty);

        public static void SetTakeSnapshot(DependencyObject target, string value) => target.SetValue(TakeSnapshotProperty, value);


        private static void TakeSnapshotChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var path = (string)e.NewValue;

            var element = (FrameworkElement)target;
            Debug("TakeSnapshotChanged - Path: {0}, IsLoaded: {1}, ActualWidth: {2}, ActualHeight: {3}",
              path, element.IsLoaded, element.ActualWidth, element.ActualHeight);

            // A blank path, an unloaded element or a zero width or height skips the save silently,
            // and no result is reported.
            if (!string.IsNullOrWhiteSpace(path) && element.IsLoaded && element.ActualWidth > 0 && element.ActualHeight > 0)
            {
                // The call does not wait for the save. The returned task is handed to
                // FailOnFaulted instead of being awaited.
                TakeSnapshotAsync(element, path, new Point(96, 96)).FailOnFaulted();
            }
        }

        private static async Task TakeSnapshotAsync(FrameworkElement element, string filePath, Point dpi)
        {
            var successful = false;

            // successful stays false when the element is not a camera control or when neither it
            // nor its PIP window can save a thumbnail, and that leads to the failure message.
            if (element is ICameraControl cameraControl)
            {
                // The control's own saver takes precedence over the PIP window's saver.
                if (cameraControl is IControlThumbnailSaver controlThumbnailSaver)
                {
                    successful = await controlThumbnailSaver.SaveThumbnail(filePath);
                }
                else if (cameraControl.PipCameraWindow.PipWindow is IControlThumbnailSaver pipControlThumbnailSaver)
                {
                    successful = await pipControlThumbnailSaver.SaveThumbnail(filePath);
                }
            }

            ReportResult(successful, element, filePath);
        }

        private static void ReportResult(bool successful, FrameworkElement element, string filePath)
        {
            // Both outcomes are reported only through a subscribing DataContext. Without one, even
            // a failure shows no message.
            if (element.DataContext is ISnapshotSubscriber snapshotSubscriber)
            {
                if (successful)
                {
                    snapshotSubscriber.SnapshotCompleted(filePath);
                }
                else
                {
                    ShowSnapshotFailed();
                }
            }
        }

        private static void ShowSnapshotFailed()
        {
            // The main window is used as the owner of the box, and OK is the only button.
            MessageBox.Show(Application.Current.MainWindow, Resources.CameraControl_SnapshotFailed, Resources.CameraControl_SnapshotTitle, MessageBoxButton.OK,
              MessageBoxImage.Error);
        }
    }
}

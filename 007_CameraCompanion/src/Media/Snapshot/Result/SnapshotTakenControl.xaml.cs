/*
 * Shows a brief snapshot-taken effect each time a non-null image is assigned to SnapshotSource.
 * The change callback pulses the private IsSnapshotTaken property from true back to false.
 * OnAnimationCompleted clears SnapshotSource to null, which returns the control to its idle state.
 */
namespace CameraCompanion.Media.Snapshot.Result
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;

    internal partial class SnapshotTakenControl : UserControl
    {
        /// <summary>
        /// The change callback runs only when the value actually differs. Assigning the same
        /// ImageSource instance twice in a row does not pulse again unless the value was cleared in
        /// between.
        /// </summary>
        public static readonly DependencyProperty SnapshotSourceProperty = DependencyProperty.Register(nameof(SnapshotSource), typeof(ImageSource),
          typeof(SnapshotTakenControl), new PropertyMetadata(OnSnapshotSourceChanged));

        private static readonly DependencyProperty IsSnapshotTakenProperty = DependencyProperty.Register(nameof(IsSnapshotTaken), typeof(bool),
          typeof(SnapshotTakenControl));

        public SnapshotTakenControl()
        {
            InitializeComponent();
        }

        public ImageSource SnapshotSource
        {
            get => (ImageSource)GetValue(SnapshotSourceProperty);
            set => SetValue(SnapshotSourceProperty, value);
        }

        private bool IsSnapshotTaken
        {
            get => (bool)GetValue(IsSnapshotTakenProperty);
            set => SetValue(IsSnapshotTakenProperty, value);
        }

        private static void OnSnapshotSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var snapshotTakenControl = (SnapshotTakenControl)d;
            // Null is ignored, so the reset done by OnAnimationCompleted does not start another
            // pulse.
            if ((ImageSource)e.NewValue == null)
            {
                return;
            }

            // Setting true and then false immediately raises two property changes. Anything
            // observing IsSnapshotTaken sees the rising edge, and the property is left false so
            // the next snapshot can raise it again.
            snapshotTakenControl.IsSnapshotTaken = true;
            snapshotTakenControl.IsSnapshotTaken = false;
        }

        private void OnAnimationCompleted(object sender, EventArgs e)
        {
            // Clearing to null is what lets a later assignment of the same image count as a
            // change.
            SetValue(SnapshotSourceProperty, null);
        }
    }
}

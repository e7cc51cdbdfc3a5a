/*
 * Keeps a collection of the rectangles from the latest visual confirmation event, skipping any
 * whose class name is "includeArea". OnLoaded subscribes to the processor's event stream and
 * OnUnloaded disposes that subscription, so Rectangles changes only between those two calls.
 */
using System;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CameraCompanion.Metadata.VisualConfirmationEvent;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.VisualConfirmation
{
    internal sealed class VisualConfirmationViewModel : ViewModelBase, IVisualConfirmationViewModel
    {
        private readonly IVisualConfirmationEventProcessor visualConfirmationEventProcessor;
        /// <summary>
        /// Held only so OnUnloaded can end the stream subscription; it is null before the first
        /// load and after each unload.
        /// </summary>
        private IDisposable subscription;

        public VisualConfirmationViewModel(
            IVisualConfirmationEventProcessor visualConfirmationEventProcessor)
        {
            this.visualConfirmationEventProcessor = visualConfirmationEventProcessor;

            Rectangles = new ConcurrentObservableCollection<VisualConfirmationRectangle>();
        }

        public ConcurrentObservableCollection<VisualConfirmationRectangle> Rectangles { get; }

        public override void OnLoaded()
        {
            subscription = visualConfirmationEventProcessor.VisualConfirmationEventReceived
                .Subscribe(HandleEventReceived);
        }

        public override void OnUnloaded()
        {
            subscription?.Dispose();
            subscription = null;
        }

        private void HandleEventReceived(VisualConfirmationEventNotification notification)
        {
            // Each event replaces the earlier contents instead of adding to them, and an event
            // with no rectangles leaves the list empty.
            Rectangles.Clear();

            foreach (var visualConfirmationRectangle in notification.Rectangles)
            {
                const string excludeClassName = "includeArea";
                if (visualConfirmationRectangle.ClassName == excludeClassName)
                {
                    continue;
                }

                Rectangles.Add(visualConfirmationRectangle);
            }
        }
    }
}

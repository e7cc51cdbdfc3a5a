/*
 * Listens for metadata events on one exact topic and republishes each one as a notification
 * holding rectangles parsed from its "svgframe" data value. Events without that value still
 * produce a notification with no rectangles, so subscribers receive one notification per matching
 * event.
 */
using System;
using System.Collections.Immutable;
using System.Reactive.Subjects;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Metadata.Private;

namespace CameraCompanion.Metadata.VisualConfirmationEvent.Private
{
    [SingleInstance]
    internal sealed class VisualConfirmationEventProcessor : IVisualConfirmationEventProcessor, IMetaDataEventProcessor
    {
        private readonly Subject<VisualConfirmationEventNotification> subject;

        public VisualConfirmationEventProcessor()
        {
            subject = new Subject<VisualConfirmationEventNotification>();
        }

        public IObservable<VisualConfirmationEventNotification> VisualConfirmationEventReceived => subject;

        public void ProcessEvent(MetadataEvent metadataEvent)
        {
            Parameter.RequiresNotNull(metadataEvent, nameof(metadataEvent));

            // Unlike the recording-status processor, this one requires an exact, case-sensitive
            // topic match.
            if (!metadataEvent.Topic.Equals("tnsaxis:CameraApplicationPlatform/VMD/xinternal_data", StringComparison.Ordinal))
                return;
            VisualConfirmationEventNotification notification;
            if (metadataEvent.TryParseDataValue("svgframe", out var value))
            {
                notification = new VisualConfirmationEventNotification(VisualConfirmationRectangleParser.Parse(value));
            }
            else
            {
                // An empty notification is still pushed, so subscribers can treat it as "no
                // rectangles now".
                notification = new VisualConfirmationEventNotification();
            }
            subject.OnNext(notification);
        }
    }
}

/*
 * Turns metadata events about camera applications into typed notifications and pushes them to
 * subscribers of EventReceived. ProcessEvent filters by topic prefix, takes the application name
 * from the second slash-separated topic segment, maps the operation text to an enum, and raises
 * the notification synchronously on the shared subject. The class is registered as a single
 * instance, so all subscribers share that one subject.
 */
using Telvonex.Core.DependencyInjection;
using System;
using System.Reactive.Subjects;
using CameraCompanion.Metadata.Private;
using Telvonex.Core.Contracts;
using static Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Metadata.ApplicationEvent.Private
{
    [SingleInstance]
    internal sealed class CameraApplicationEventProcessor : ICameraApplicationEventProcessor, IDisposable
    {
        private const string InitializedOperation = "Initialized";
        private const string DeletedOperation = "Deleted";
        /// <summary>
        /// Calling ProcessEvent after Dispose makes OnNext on the disposed subject throw an
        /// ObjectDisposedException.
        /// </summary>
        private readonly Subject<CameraApplicationEventNotification> subject;

        public CameraApplicationEventProcessor()
        {
            subject = new Subject<CameraApplicationEventNotification>();
        }

        public IObservable<CameraApplicationEventNotification> EventReceived => subject;

        public void Dispose()
        {
            subject.Dispose();
        }

        public void ProcessEvent(MetadataEvent metadataEvent)
        {
            metadataEvent.RequiresNotNull();

            if (!IsApplicationEvent(metadataEvent))
            {
                // Ignore events that are not related to the camera application platform.
                return;
            }

            // For a topic of the form prefix/X/Y the parts are prefix, X and Y, so X becomes the
            // app name; a topic that is only the prefix yields one part and is dropped.
            var topicParts = metadataEvent.Topic.Split('/');
            if (topicParts.Length < 2)
            {
                // Ignore (Faulty) or (Static) topics, which are not relevant to us.
                return;
            }

            var appName = topicParts[1];
            // Matching is exact and case-sensitive; any other text, such as lower-case
            // initialized, maps to Unknown, but the notification is still published.
            var operation = Convert(metadataEvent.PropertyOperation);

            subject.OnNext(new CameraApplicationEventNotification(metadataEvent.SerialNumber, appName, operation));
        }

        private static CameraApplicationOperation Convert(string operation)
        {
            return operation switch
            {
                InitializedOperation => CameraApplicationOperation.Initialized,
                DeletedOperation => CameraApplicationOperation.Deleted,
                _ => CameraApplicationOperation.Unknown
            };
        }
        
        private static bool IsApplicationEvent(MetadataEvent metadataEvent)
        {
            return metadataEvent.Topic.StartsWith("tnsaxis:CameraApplicationPlatform", StringComparison.Ordinal);
        }
    }
}

/*
 * Tracks the streaming state of one connection point from mediator notifications. It starts as
 * Idle and moves to Connecting or Streaming on the matching connecting or connected notifications.
 * A matching error moves it to Error or UnauthorizedAccess. Each notification type has its own
 * subscription, and Dispose ends all three.
 */
using System;
using System.Reactive.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.Video.VideoViewModels.Private.Video;
using Common.Mediating;

namespace CameraCompanion.Video.VideoViewModels.Private.StatusViewModels
{
    internal sealed class StreamingStatusViewModel : ViewModelBase, IStreamingStatusViewModel
    {
        private readonly IDisposable connectedSubscription;
        private readonly IDisposable connectingSubscription;
        private readonly IDisposable errorSubscription;
        private readonly ILog log = Log.Create();

        public StreamingStatusViewModel(Media.StreamingSessions.ConnectionPoint connectionPoint,
                                        IMediator mediator)
        {
            Parameter.RequiresNotNull(connectionPoint, nameof(connectionPoint));

            // Set before subscribing, so the status stays Idle until the first matching
            // notification arrives.
            Status = StreamingStatus.Idle;

            // Each subscription filters on the connection point's Identifier, so notifications for
            // other streams on the same mediator are ignored. The status follows whichever
            // matching notification came last.
            connectingSubscription =
                mediator.DataObservable<ConnectingNotification>()
                        .Where(notification => notification.ConnectionPointId == connectionPoint.Identifier)
                        .Subscribe(_ => Status = StreamingStatus.Connecting);

            connectedSubscription =
                mediator.DataObservable<ConnectedNotification>()
                        .Where(notification => notification.ConnectionPointId == connectionPoint.Identifier)
                        .Subscribe(_ => Status = StreamingStatus.Streaming);

            errorSubscription =
                mediator.DataObservable<ErrorNotification>()
                        .Where(error => error.ConnectionPointId == connectionPoint.Identifier)
                        .Subscribe(HandleStreamingError);
        }

        public StreamingStatus Status
        {
            get => Get<StreamingStatus>();
            set => Set(value);
        }

        public void Dispose()
        {
            connectedSubscription.Dispose();
            connectingSubscription.Dispose();
            errorSubscription.Dispose();
        }

        private void HandleStreamingError(ErrorNotification error)
        {
            // The full notification is logged at debug level before the status changes.
            log.Debug("Streaming error occurred: {0}", error);
            // An unauthorized error gets its own status; every other error shows as Error.
            Status = error.IsUnauthorized ? StreamingStatus.UnauthorizedAccess : StreamingStatus.Error;
        }
    }
}

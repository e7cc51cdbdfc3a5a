/*
 * Starts and stops the connectivity checker according to the account state. Start subscribes to
 * account-change notifications. Sign-in starts the checker and sign-out stops it, and a lock plus
 * a running flag make repeated sign-ins start it only once.
 */
namespace CameraCompanion.NorraRia.Private
{
    using Telvonex.Core.DependencyInjection;
    using global::Common.Mediating;
    using CameraCompanion.NorraRia.Users;
    using System;

    [SingleInstance]
    internal class ConnectivityCheckerStarter : IConnectivityCheckerStarter
    {
        private readonly IMediator mediator;
        private readonly IConnectivityChecker connectivityChecker;

        private bool isRunning;
        private readonly object locker = new object();

        public ConnectivityCheckerStarter(IMediator mediator, IConnectivityChecker connectivityChecker)
        {
            this.mediator = mediator;
            this.connectivityChecker = connectivityChecker;
        }

        public void Start()
        {
            // The returned subscription is discarded, so Dispose stops the checker but does not
            // unsubscribe from account changes.
            mediator.DataObservable<AccountChangedNotification>().Subscribe(HandleAccountChanges);
        }

        public void Dispose()
        {
            StopPolling();
        }

        private void HandleAccountChanges(AccountChangedNotification notification)
        {
            switch (notification.Action)
            {
                case AccountChangedAction.SignedIn:
                    StartPolling();
                    break;
                case AccountChangedAction.SignedOut:
                    StopPolling();
                    break;
                // SigningOut leaves the checker running until SignedOut arrives; any action value
                // not listed throws.
                case AccountChangedAction.SigningOut:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(notification));
            }
        }

        private void StartPolling()
        {
            lock (locker)
            {
                if (isRunning)
                {
                    return;
                }

                isRunning = true;
                connectivityChecker.Start();
            }
        }

        /// <summary>
        /// Stop is called unconditionally, for example on Dispose without any earlier sign-in, so
        /// the checker's Stop must cope with not having been started.
        /// </summary>
        private void StopPolling()
        {
            lock (locker)
            {
                isRunning = false;
                connectivityChecker.Stop();
            }
        }
    }
}

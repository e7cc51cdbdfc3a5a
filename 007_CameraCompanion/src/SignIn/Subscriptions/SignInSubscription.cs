/*
 * Two filtered views over the mediator's account-changed notifications: one passes only sign-ins,
 * the other only sign-outs. Each GetObservable call builds a new filtered observable, and the
 * mediator is the only state either class holds.
 */
namespace CameraCompanion.SignIn.Subscriptions
{
    using System;
    using System.Reactive.Linq;
    using ApplicationStartup.Services;
    using NorraRia.Users;
    using global::Common.Mediating;

    internal class SignInSubscription : ISignInSubscription
    {
        private readonly IMediator mediator;

        public SignInSubscription(IMediator mediator)
        {
            this.mediator = mediator;
        }

        /// <summary>
        /// Both subscriptions share one account notification stream and differ only in the action
        /// they let through.
        /// </summary>
        public IObservable<AccountChangedNotification> GetObservable()
        {
            return this.mediator.DataObservable<AccountChangedNotification>()
                .Where(n => n.Action == AccountChangedAction.SignedIn);
        }
    }

    internal class SignOutSubscription : ISignOutSubscription
    {
        private readonly IMediator mediator;

        public SignOutSubscription(IMediator mediator)
        {
            this.mediator = mediator;
        }

        public IObservable<AccountChangedNotification> GetObservable()
        {
            // Only SignedOut notifications pass here, so a notification with any other action
            // reaches neither class.
            return this.mediator.DataObservable<AccountChangedNotification>()
                .Where(n => n.Action == AccountChangedAction.SignedOut);
        }
    }
}

/*
 * InitSignInFlow returns a starting Uri, redirect and load-completed events come in as plain
 * objects, and page states are observable.
 */
using System;

namespace CameraCompanion.ConnectSignIn
{
    internal interface ISignInOrchestrationService
    {
        IObservable<SignInFlowPageState> SignInFlowPageStateChanged { get; }

        Uri InitSignInFlow();

        void HandleRedirect(object obj);

        void HandleLoadCompleted(object obj);
    }
}

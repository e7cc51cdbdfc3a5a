using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Common.Service;
using CameraCompanion.Common.UI.Behaviors;
using CameraCompanion.ConnectSignIn.OpenIdConnect;
using System;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;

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

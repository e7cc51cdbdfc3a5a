/*
 * Carries the two callbacks the sign-in flow can run: one shows the sites view and the other shows
 * the no-internet screen. Each is passed to a Parameter guard and then stored unchanged.
 */
using Telvonex.Core.Contracts;
using System;

namespace CameraCompanion.ConnectSignIn
{
    internal class SignInExecuteActions
    {
        public SignInExecuteActions(Action showSitesViewAction, Action showConnectNoInternetAccess)
        {
            Parameter.RequiresNotNull(showSitesViewAction, nameof(showSitesViewAction));
            Parameter.RequiresNotNull(showConnectNoInternetAccess, nameof(showConnectNoInternetAccess));

            ShowSitesViewAction = showSitesViewAction;
            ShowConnectNoInternetAccess =
                showConnectNoInternetAccess;
        }

        public Action ShowSitesViewAction { get; }
        public Action ShowConnectNoInternetAccess { get; }
    }
}

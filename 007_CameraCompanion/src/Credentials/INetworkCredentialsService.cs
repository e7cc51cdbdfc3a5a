/*
 * Credential store keyed by device serial number. It supports add-or-update and a presence check,
 * looks up either full authentication info or bare credentials, and removes entries.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Reactive.Linq;
using System;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Session;
using CameraCompanion.SignIn.Subscriptions;
using Common;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.Credentials
{
    /// <summary>
    /// A single shared instance, so every consumer sees the same in-memory credential store.
    /// </summary>
    internal interface INetworkCredentialsService
    {
        IAuthenticationInfo GetAuthenticationInfo(SerialNumber serialNumber);

        NetworkCredential GetCredentialsOrDefault(SerialNumber serialNumber);

        bool Contains(SerialNumber serialNumber);

        /// <summary>
        /// authenticationMode defaults to Digest, so a caller that leaves it out stores Digest as
        /// the mode for those credentials.
        /// </summary>
        void AddOrUpdate(SerialNumber serialNumber, NetworkCredential networkCredentials, Common.Constants.AuthenticationMode authenticationMode = Common.Constants.AuthenticationMode.Digest);

        /// <summary>
        /// TryRemove returns a bool in the Try pattern instead of returning nothing.
        /// </summary>
        bool TryRemove(SerialNumber serialNumber);
    }
}

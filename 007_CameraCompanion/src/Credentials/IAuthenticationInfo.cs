/*
 * Pairs a NetworkCredential with the authentication mode to use with it, and exposes both as
 * read-only.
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
    /// Implemented by AuthenticationInfo.
    /// </summary>
    internal interface IAuthenticationInfo
    {
        /// <summary>
        /// A NetworkCredential carries the user name and password together as one value.
        /// </summary>
        NetworkCredential Credentials { get; }

        Common.Constants.AuthenticationMode AuthenticationMode { get; }
    }
}

using System;
using System.Collections.Concurrent;
using System.Net;
using System.Reactive.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using CameraCompanion.SignIn.Subscriptions;
using Common;

namespace CameraCompanion.Credentials
{
    public interface IAuthenticationInfo
    {
        NetworkCredential Credentials { get; }

        Common.Constants.AuthenticationMode AuthenticationMode { get; }
    }
}

/*
 * Keeps per-device network credentials in memory, keyed by serial number, and answers lookups with
 * a default when nothing is stored. Entries are added or replaced through AddOrUpdate. They are
 * removed explicitly, when the session reports a device removed, or all at once on sign-out. The
 * store is a concurrent dictionary, so lookups and the subscription handlers can use it without
 * extra locking.
 */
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

namespace CameraCompanion.Credentials.Private
{
    [SingleInstance]
    internal class NetworkCredentialsService : INetworkCredentialsService
    {
        /// <summary>
        /// Nothing here is persisted, so every entry is lost when the process ends.
        /// </summary>
        private readonly ConcurrentDictionary<string, AuthenticationInfo> credentials = new ConcurrentDictionary<string, AuthenticationInfo>();

        public NetworkCredentialsService(ISessionDeviceNotifier sessionDeviceNotifier, ISignOutSubscription signOutSubscription)
        {
            // Only removal notifications matter here; other session device changes are filtered
            // out by type.
            sessionDeviceNotifier.SessionDeviceChanged.OfType<SessionDeviceRemovedNotification>().Subscribe(HandleSessionDeviceRemoved);
            signOutSubscription.GetObservable().Subscribe(_ => HandleSignedOut());
        }
        
        /// <summary>
        /// Returns the stored pair, or else a fresh default pair in Digest mode. The default is not
        /// cached, so Contains still reports false afterwards.
        /// </summary>
        public IAuthenticationInfo GetAuthenticationInfo(SerialNumber serialNumber)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            if (credentials.TryGetValue(serialNumber, out var credentialsForDevice))
            {
                return credentialsForDevice;
            }

            Log.Debug($"No credentials found for {serialNumber}. Using default credentials.");

            return new AuthenticationInfo(DefaultCredentials.DefaultNetworkCredential, Common.Constants.AuthenticationMode.Digest);
        }

        /// <summary>
        /// Does the same lookup as GetAuthenticationInfo but returns only the credential, dropping
        /// the stored authentication mode.
        /// </summary>
        public NetworkCredential GetCredentialsOrDefault(SerialNumber serialNumber)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            if (credentials.TryGetValue(serialNumber, out var credentialsForDevice))
            {
                return credentialsForDevice.Credentials;
            }

            Log.Debug($"No credentials found for {serialNumber}. Using default credentials.");

            return DefaultCredentials.DefaultNetworkCredential;
        }

        /// <summary>
        /// Unlike the two getters, this does not validate the serial number.
        /// </summary>
        public bool Contains(SerialNumber serialNumber)
        {
            return credentials.TryGetValue(serialNumber, out _);
        }

        /// <summary>
        /// The mode defaults to Digest when the caller gives none, and the new pair is stored under
        /// the serial number.
        /// </summary>
        public void AddOrUpdate(SerialNumber serialNumber, NetworkCredential networkCredentials, Common.Constants.AuthenticationMode authenticationMode = Common.Constants.AuthenticationMode.Digest)
        {
            var authenticationInfo = new AuthenticationInfo(networkCredentials, authenticationMode);
            credentials.AddOrUpdate(serialNumber, authenticationInfo);
            Log.Info($"Updated credentials for {serialNumber}.");
        }

        /// <summary>
        /// A miss is logged at debug level only and returns false rather than throwing.
        /// </summary>
        public bool TryRemove(SerialNumber serialNumber)
        {
            var hasCredentials = credentials.TryRemove(serialNumber, out _);
            if (hasCredentials)
            {
                Log.Info($"Removed credentials for {serialNumber}.");
            }
            else
            {
                Log.Debug($"Failed to remove credentials for {serialNumber}.");
            }

            return hasCredentials;
        }

        /// <summary>
        /// Unlike TryRemove, a miss here is silent.
        /// </summary>
        private void HandleSessionDeviceRemoved(SessionDeviceRemovedNotification notification)
        {
            if (credentials.TryRemove(notification.SerialNumber, out _))
            {
                Log.Info($"Credentials removed for {notification.SerialNumber}.");
            }
        }

        private void HandleSignedOut()
        {
            // Drops every device's credentials, so later lookups fall back to the default until
            // new ones are added.
            credentials.Clear();
        }

        /// <summary>
        /// Immutable pair of a credential and the authentication mode to use with it.
        /// </summary>
        private class AuthenticationInfo : IAuthenticationInfo
        {
            internal AuthenticationInfo(NetworkCredential credentials, Common.Constants.AuthenticationMode authenticationMode)
            {
                Credentials = credentials;
                AuthenticationMode = authenticationMode;
            }

            public NetworkCredential Credentials { get; }
            public Common.Constants.AuthenticationMode AuthenticationMode { get; }
        }
    }
}

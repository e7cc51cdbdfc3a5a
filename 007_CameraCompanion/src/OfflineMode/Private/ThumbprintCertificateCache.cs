/*
 * Holds certificate thumbprints per device serial number in memory for the duration of a session;
 * a subscription to session notifications empties the store when a session is ending. Reads and
 * writes go to a concurrent dictionary, so they can come from different threads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Common;

namespace CameraCompanion.OfflineMode.Private
{
    [SingleInstance]
    internal class ThumbprintCertificateCache : IThumbprintCertificateCache
    {
        private readonly IDisposable sessionEndedSubscription;
        private readonly ConcurrentDictionary<string, string> certificateThumbprints = new ConcurrentDictionary<string, string>();

        public ThumbprintCertificateCache(ISessionNotifier sessionNotifier)
        {
            // Only Ending notifications clear the cache; other session changes leave entries in
            // place.
            sessionEndedSubscription = sessionNotifier.SessionChanged
                .Where(s => s.SessionNotificationType == SessionNotificationType.Ending)
                .Subscribe(_ => Clear());
        }

        public void Dispose()
        {
            // Dispose stops the clearing subscription but leaves stored thumbprints.
            sessionEndedSubscription?.Dispose();
        }

        public void AddOrUpdate(SerialNumber serialNumber, string thumbprint)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNullOrWhiteSpace(thumbprint);

            certificateThumbprints.AddOrUpdate(serialNumber, thumbprint);
        }

        public void TryRemove(SerialNumber serialNumber)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            certificateThumbprints.TryRemove(serialNumber, out _);
        }

        public string TryGet(SerialNumber serialNumber)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            // Returns null rather than throwing when the serial number has no entry.
            return certificateThumbprints.TryGetValue(serialNumber, out var thumbprint) ? thumbprint : null;
        }

        public bool HasThumbprint(SerialNumber serialNumber)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            return certificateThumbprints.ContainsKey(serialNumber);
        }

        public IEnumerable<string> GetThumbprints()
        {
            // The Values of a ConcurrentDictionary are a snapshot, so later additions or removals
            // do not change the returned sequence.
            return certificateThumbprints.Values;
        }

        public void Clear()
        {
            certificateThumbprints.Clear();
        }
    }
}

/*
 * Turns metadata events on the call state-change topic into call states and hands them to the
 * call-state publisher. An event counts only when its CallId starts with "Out" and ends with "VMS"
 * (ignoring case) and it carries a Reason. A Failed reason counts only for a call that is already
 * tracked. Tracked calls live in one static dictionary shared by every instance, keyed by call id.
 * Each entry holds the last state and an expiry one hour after its last update, and a NoCall state
 * removes the entry.
 */
using System;
using System.Collections.Concurrent;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.LiveView.DoorStation;
using CameraCompanion.Metadata.Private;

namespace CameraCompanion.Metadata.CallStateNotification.Private
{
    internal class CallEventProcessor : IMetaDataEventProcessor
    {
        /// <summary>
        /// The expired-entry sweep runs only once the dictionary holds at least this many entries;
        /// with 19 entries nothing is swept.
        /// </summary>
        private const int MaxDictionaryEntries = 20;
        private const string CallIdKey = "CallId";
        private const string ReasonKey = "Reason";
        private const string DirectionOut = "Out";
        private const string CallTypeVms = "VMS";
        private const string ReasonInitiated = "Initiated";
        private const string ReasonAcceptedByRemote = "AcceptedByRemote";
        private const string ReasonFailed = "Failed";
        /// <summary>
        /// Value is (last state, UTC expiry time); being static, it is shared across all processor
        /// instances.
        /// </summary>
        private static readonly ConcurrentDictionary<string, (CallState, DateTime)> CallStateDictionary = new ConcurrentDictionary<string, (CallState, DateTime)>();

        private readonly ICallStatePublisher callStatePublisher;

        public CallEventProcessor(ICallStatePublisher callStatePublisher)
        {
            this.callStatePublisher = callStatePublisher;
        }

        public void ProcessEvent(MetadataEvent metadataEvent)
        {
            Parameter.RequiresNotNull(metadataEvent);

            // HasValidMetadata runs first so both out values are filled before IsValidCallEvent
            // looks the call id up.
            if (!HasValidMetadata(metadataEvent, out var callIdData, out var reasonData) || !IsValidCallEvent(callIdData, reasonData))
            {
                return;
            }

            // The dictionary is updated before publishing, so a later Failed event for this call
            // id sees it as tracked.
            var parsedState = ParseCallReason(reasonData);
            UpdateCallStates(parsedState, callIdData);
            callStatePublisher.Publish(metadataEvent.SerialNumber, parsedState);

            Log.Info($"Call event from {metadataEvent.SerialNumber}. CallState:{parsedState}");
        }

        private static void CleanupCallStates()
        {
            if (CallStateDictionary.Count < MaxDictionaryEntries)
            {
                return;
            }

            var now = DateTime.UtcNow;
            foreach (var item in CallStateDictionary.ToArray())
            {
                // Expiry is set one hour after the last non-NoCall update, so entries older than
                // that are dropped; ToArray iterates a snapshot, so removing entries during the
                // loop is allowed.
                if (item.Value.Item2 < now)
                {
                    CallStateDictionary.TryRemove(item.Key, out _);
                }
            }
        }

        private static void UpdateCallStates(CallState callState, string callIdData)
        {
            if (callState == CallState.NoCall)
            {
                CallStateDictionary.TryRemove(callIdData, out _);
            }
            else
            {
                // Each non-NoCall event refreshes the stored state and pushes the expiry to one
                // hour from now.
                CallStateDictionary.AddOrUpdate(callIdData, (callState, DateTime.UtcNow.AddHours(1)));
            }

            CleanupCallStates();
        }

        private static bool HasValidMetadata(MetadataEvent metadataEvent, out string callIdData, out string reasonData)
        {
            callIdData = string.Empty;
            reasonData = string.Empty;

            // Topic must match exactly (ordinal), while the Out prefix and VMS suffix of the call
            // id ignore case.
            return metadataEvent.Topic.Equals("tnsaxis:Call/StateChange", StringComparison.Ordinal) &&
                   metadataEvent.TryParseDataValue(CallIdKey, out callIdData) &&
                   callIdData.StartsWith(DirectionOut, StringComparison.OrdinalIgnoreCase) &&
                   callIdData.EndsWith(CallTypeVms, StringComparison.OrdinalIgnoreCase) &&
                   metadataEvent.TryParseDataValue(ReasonKey, out reasonData);
        }

        private static bool IsValidCallEvent(string callIdData, string reasonData)
        {
            // Only accept failed events if the call already exists in the dictionary
            return CallStateDictionary.ContainsKey(callIdData) || !reasonData.Equals(ReasonFailed, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Matching is exact and case-sensitive: "Initiated" gives IncomingCall, "AcceptedByRemote"
        /// gives OngoingCall, and "Failed", "initiated" or any other text gives NoCall, which then
        /// removes the call from the dictionary.
        /// </summary>
        private static CallState ParseCallReason(string reasonData)
        {
            return reasonData switch
            {
                ReasonInitiated => CallState.IncomingCall,
                ReasonAcceptedByRemote => CallState.OngoingCall,
                _ => CallState.NoCall
            };
        }
    }
}

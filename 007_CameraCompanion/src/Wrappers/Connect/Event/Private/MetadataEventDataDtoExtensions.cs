/*
 * Turns device metadata events into typed values and an event category. The three Try*Value
 * helpers read a parameter or source from the event, convert it with invariant culture and log
 * failures instead of throwing. GetMetaDataType runs three classifiers in a fixed order: door
 * station call or door events, then digital input events, then camera application events matched
 * by AcapRegex. The first classifier that returns true decides the category, and if none does the
 * result is Unknown. The door station classifiers use TryGetStringValue to read their Reason and
 * LogicalState parameters.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using NorraRia.Event.Device.Metadata;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.EventList;

namespace CameraCompanion.Wrappers.Connect.Event.Private
{
    internal static class MetadataEventDataDtoExtensions
    {
        /// <summary>
        /// These names are compared case-sensitively against the application name captured from the
        /// topic.
        /// </summary>
        private const string VmdName = "VMD";
        private const string FenceGuardName = "FenceGuard";
        private const string LoiteringGuardName = "LoiteringGuard";
        private const string MotionGuardName = "MotionGuard";
        private const string ObjectAnalyticsName = "ObjectAnalytics";
        
        /// <summary>
        /// Values of the Reason parameter on a call state change topic.
        /// </summary>
        private const string AcceptedByRemote = "AcceptedByRemote";
        private const string NoAnswer = "NoAnswer";
        private const string Reason = "Reason";
        
        /// <summary>
        /// A relay counts as a door opening only when LogicalState equals Active, compared ignoring
        /// case.
        /// </summary>
        private const string Active = "Active";
        private const string LogicalState = "LogicalState";
        
        /// <summary>
        /// The first alternative captures the segment after CameraApplicationPlatform/ as acapName,
        /// for example VMD from a topic ending CameraApplicationPlatform/VMD/Camera1. The second
        /// alternative matches VMDLite topics and has no acapName group. The pattern is not
        /// anchored, so it can match anywhere in the topic.
        /// </summary>
        private static readonly Regex AcapRegex = new Regex(
            @"(\[http://www\.telvonex\.com/2009/event/topics]:CameraApplicationPlatform/(?<acapName>\w+)/.*|\[http://www\.onvif\.org/ver10/topics]:VideoAnalytics/\[http://www\.telvonex\.com/2009/event/topics]:VMDLite/.*)",
            RegexOptions.Compiled);

        public static bool TryGetSourceValue(this MetadataEventDataDto metadataEvent, string sourceName, out int sourceValue)
        {
            // This calls the DTO's own lookup, which yields an object, and then converts that
            // object to an int.
            if (!metadataEvent.TryGetSourceValue(sourceName, out var value))
            {
                sourceValue = 0;
                return false;
            }

            return ConvertToInt(value, out sourceValue);
        }

        public static bool TryGetIntValue(this MetadataEventDataDto metadataEvent, string parameterValue, out int intValue)
        {
            if (!metadataEvent.TryGetParameterValue(parameterValue, out var value))
            {
                intValue = 0;
                return false;
            }

            return ConvertToInt(value, out intValue);
        }
        
        public static bool TryGetStringValue(this MetadataEventDataDto metadataEvent, string parameterValue, out string stringValue)
        {
            // The output is set to empty first, so it is never left null when a lookup or
            // conversion fails.
            stringValue = string.Empty;
            if (!metadataEvent.TryGetParameterValue(parameterValue, out var value))
            {
                return false;
            }

            // Exceptions that pass the IsNotFatal filter are logged and turned into false, and any
            // other exception propagates.
            try
            {
                stringValue = Convert.ToString(value, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error($"Error when casting string parameter \"{value}\" for event: {ex}");
                return false;
            }
        }

        public static MetadataEventType GetMetaDataType(this MetadataDataRootDto data)
        {
            // Order matters. A digital input topic is checked only after the door station checks,
            // and the regex runs only when neither earlier check matched.
            if (TryGetDoorStationEvents(data, out var eventType))
            {
                return eventType;
            }

            if (TryGetIOEvents(data, out eventType))
            {
                return eventType;
            }

            if (TryGetAcapEvents(data, out eventType))
            {
                return eventType;
            }
            
            return MetadataEventType.Unknown;
        }
        
        /// <summary>
        /// Convert.ToInt32 with invariant culture turns "42" into 42 and a boxed double 4.5 into 4,
        /// since it rounds halves to even, while "4.5" as a string throws FormatException, so the
        /// result is false with 0.
        /// </summary>
        private static bool ConvertToInt(object value, out int intValue)
        {
            intValue = 0;

            try
            {
                intValue = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error($"Error when casting value \"{value}\" to int. Event: {ex}");
                return false;
            }
        }

        private static bool TryGetDoorStationEvents(MetadataDataRootDto data, out MetadataEventType eventType)
        {
            var topic = data.MetadataEvent.Topic;
            eventType = MetadataEventType.Unknown;

            // If the topic matches but the Reason parameter is missing, control falls through to
            // the door-open check. That check then fails, because it needs the relay topic.
            if (topic.Equals("[http://www.telvonex.com/2009/event/topics]:Call/StateChange", StringComparison.OrdinalIgnoreCase) &&
                TryGetStringValue(data.MetadataEvent, Reason, out var reason))
            {
                // A reason other than AcceptedByRemote or NoAnswer leaves the type Unknown, so the
                // method returns false and classification moves on.
                if (reason.Equals(AcceptedByRemote, StringComparison.OrdinalIgnoreCase))
                {
                    eventType = MetadataEventType.CallAnswered;
                }
                else if (reason.Equals(NoAnswer, StringComparison.OrdinalIgnoreCase))
                {
                    eventType = MetadataEventType.CallMissed;
                }
            }
            else if (IsDoorOpenEvent(data))
            {
                eventType = MetadataEventType.DoorOpened;
            }

            return eventType != MetadataEventType.Unknown;
        }
        
        private static bool TryGetIOEvents(MetadataDataRootDto data, out MetadataEventType eventType)
        {
            if (data.MetadataEvent.Topic.Equals(
                "[http://www.onvif.org/ver10/topics]:Device/Trigger/DigitalInput",
                StringComparison.OrdinalIgnoreCase))
            {
                eventType = MetadataEventType.IOEvent;
                return true;
            }

            eventType = MetadataEventType.Unknown;
            return false;
        }
        
        private static bool TryGetAcapEvents(MetadataDataRootDto data, out MetadataEventType eventType)
        {
            // Group success separates the two regex alternatives. A named application maps through
            // the switch, and a VMDLite topic maps to Vmd.
            var aresult = AcapRegex.Match(data.MetadataEvent.Topic);
            if (aresult.Success)
            {
                if (aresult.Groups["acapName"].Success)
                {
                    var acapName = aresult.Groups["acapName"].Value;
                    switch (acapName)
                    {
                        case VmdName:
                            eventType = MetadataEventType.Vmd;
                            return true;
                        case FenceGuardName:
                            eventType = MetadataEventType.FenceGuard;
                            return true;
                        case LoiteringGuardName:
                            eventType = MetadataEventType.LoiteringGuard;
                            return true;
                        case MotionGuardName:
                            eventType = MetadataEventType.MotionGuard;
                            return true;
                        case ObjectAnalyticsName:
                            eventType = MetadataEventType.ObjectAnalytics;
                            return true;
                        // An unrecognised application name still returns true. This stops
                        // classification here, and GetMetaDataType then returns Unknown.
                        default:
                            Log.Info($"Matched acap event topic with unknown name {acapName}");
                            eventType = MetadataEventType.Unknown;
                            return true;
                    }
                }
                else
                {
                    eventType = MetadataEventType.Vmd;
                    return true;
                }
            }

            eventType = MetadataEventType.Unknown;
            return false;
        }
        
        private static bool IsDoorOpenEvent(MetadataDataRootDto data)
        {
            // Three conditions must all hold: the parsed device type is DoorStation, the topic is
            // the relay trigger, and the LogicalState parameter reads Active. Because the
            // conditions are combined with short-circuit AND, the LogicalState parameter is read
            // only when the first two already hold.
            return ProductTypeParser.Parse(data.Device.DeviceType) == ProductType.DoorStation &&
                   data.MetadataEvent.Topic.Equals(
                       "[http://www.onvif.org/ver10/topics]:Device/Trigger/Relay",
                       StringComparison.OrdinalIgnoreCase) &&
                   TryGetStringValue(data.MetadataEvent, LogicalState, out var state) &&
                   state.Equals(Active, StringComparison.OrdinalIgnoreCase);
        }
    }
}

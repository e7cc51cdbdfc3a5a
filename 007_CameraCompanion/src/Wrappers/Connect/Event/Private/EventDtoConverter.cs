/*
 * Turns raw event records into metadata events for display, keeping only those that pass a
 * type-specific filter. Each record must be a metadata event with current data, and its type then
 * picks the test: door station events need a matching relay token unless they are call events, IO
 * events need a logical state of 1, unknown types are logged and dropped, and all other types need
 * an active flag of 1. Accepted records are enriched with a zero-based video source index read
 * from the topic, a site name from the site service and a device name from the name and camera
 * services.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text.RegularExpressions;
using NorraRia.Event;
using NorraRia.Event.Device.Metadata;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Name;
using CameraCompanion.EventList;
using CameraCompanion.Sites;
using Common;
using Telvonex.Core.Contracts;
using static Telvonex.Core.Contracts.Parameter;
using MetadataEventType = CameraCompanion.EventList.MetadataEventType;

namespace CameraCompanion.Wrappers.Connect.Event.Private;

internal class EventDtoConverter : IEventDtoConverter
{
    private const string Active = nameof(Active);
    private const string LogicalState = nameof(LogicalState);
    private const string SourceName = "RelayToken";
    private const string VideoSourceIndex = "videoSourceIndex";
    private const uint DefaultVideoSourceIndex = 0u;

    /// <summary>
    /// Maps a device model string to the relay token value that marks its door; door events from
    /// models missing here are dropped.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, int> DoorSourcePerModel = new Dictionary<string, int>
    {
        { "TELVONEX A8004-VE", 5 },
        { "TELVONEX A8105-E", 3 },
        { "TELVONEX A8207-VE", 5 },
        { "TELVONEX A8207-VE MKII", 5 },
        { "TELVONEX I8016-LVE", 3 },
    };

    private readonly INameService nameService;
    private readonly ICameraService cameraService;
    private readonly ISiteService siteService;

    /// <summary>
    /// Captures the single digit after Camera in a motion detection topic; that digit is one-based,
    /// and GetVideoPortFromEvent shifts it to zero-based.
    /// </summary>
    private readonly Regex videoSourceIndexRegex =
        new(@"(\[http://www\.telvonex\.com/2009/event/topics]:CameraApplicationPlatform/VMD/Camera(?<videoSourceIndex>\d))ProfileANY",
            RegexOptions.IgnoreCase);

    public EventDtoConverter(INameService nameService, ICameraService cameraService, ISiteService siteService)
    {
        this.nameService = nameService;
        this.cameraService = cameraService;
        this.siteService = siteService;
    }

    /// <summary>
    /// Runs the single-record TryConvert over each input and keeps only the accepted events in
    /// input order; empty input gives an empty array.
    /// </summary>
    public IImmutableList<ConnectMetadataEvent> TryConvert(IEnumerable<EventDto> eventDtos)
    {
        eventDtos.RequiresNotNull();
        var builder = ImmutableArray.CreateBuilder<ConnectMetadataEvent>();
        foreach (EventDto eventDto in eventDtos)
        {
            if (TryConvert(eventDto, out ConnectMetadataEvent? metadataEvent))
            {
                builder.Add(metadataEvent!);
            }
        }

        return builder.ToImmutable();
    }

    public bool TryConvert(EventDto eventDto, out ConnectMetadataEvent? metadataEvent)
    {
        eventDto.RequiresNotNull();
        // Cleared first so every false return leaves the out value null.
        metadataEvent = null;
        if (false == IsMetadataEvent(eventDto, out MetadataDataRootDto? metadataEventDto))
        {
            return false;
        }

        MetadataEventType type = metadataEventDto!.GetMetaDataType();
        switch (type)
        {
            case MetadataEventType.InvalidAccess or MetadataEventType.DoorOpened or MetadataEventType.DoorClosed
                or MetadataEventType.CallAnswered or MetadataEventType.CallMissed:
                if (IsRelevantDoorStationEvent(type, metadataEventDto))
                {
                    metadataEvent = CreateConnectMetadataEvent(eventDto, metadataEventDto, type);
                    return true;
                }

                break;
            case MetadataEventType.IOEvent:
                if (IsActiveIoEvent(metadataEventDto))
                {
                    metadataEvent = CreateConnectMetadataEvent(eventDto, metadataEventDto, type);
                    return true;
                }

                break;
            // Unknown types never produce an event, only a debug log line with the topic.
            case MetadataEventType.Unknown:
                Log.Debug($"Unknown metadata event type with topic: {metadataEventDto.MetadataEvent.Topic}");
                break;
            default:
                if (IsActiveEvent(metadataEventDto))
                {
                    metadataEvent = CreateConnectMetadataEvent(eventDto, metadataEventDto, type);
                    return true;
                }

                break;
        }

        return false;
    }

    private static bool IsMetadataEvent(EventDto eventDto, out MetadataDataRootDto? data)
    {
        data = null;
        // Only a MetadataEventDto whose data yields a current root counts; any other record type
        // returns false with data left null.
        return eventDto is MetadataEventDto dto && dto.Data.TryGetCurrent(out data);
    }

    private static bool IsRelevantDoorStationEvent(MetadataEventType type, MetadataDataRootDto data)
    {
        // Call answered and missed always pass, while invalid access and door open or closed need a
        // relay token matching the door source for the device model. Models not in the table never
        // pass.
        return type is MetadataEventType.CallAnswered or MetadataEventType.CallMissed ||
               data.MetadataEvent.TryGetSourceValue(SourceName, out int source) &&
               DoorSourcePerModel.TryGetValue(data.Device.Model, out int relevantSource) &&
               source == relevantSource;
    }

    private static bool IsActiveIoEvent(MetadataDataRootDto data)
    {
        // A missing or unparsable LogicalState value rejects the event just as a value other than
        // 1 does.
        return data.MetadataEvent.TryGetIntValue(LogicalState, out int logicalState) && logicalState == 1;
    }

    private static bool IsActiveEvent(MetadataDataRootDto data)
    {
        return data.MetadataEvent.TryGetIntValue(Active, out int active) && active == 1;
    }

    private ConnectMetadataEvent CreateConnectMetadataEvent(EventDto eventDto, MetadataDataRootDto data,
        MetadataEventType type)
    {
        uint videoSourceIndex = GetVideoPortFromEvent(data);
        string siteName = BuildSiteName(data);
        string deviceName = BuildDeviceName(data, videoSourceIndex);
        var serialNumber = (SerialNumber)data.Device.SerialNumber;
        // The event timestamp is converted from UTC to local time, and the site id is passed
        // alongside the resolved site name.
        return new ConnectMetadataEvent(serialNumber, videoSourceIndex, deviceName, siteName,
            data.Device.Folder.Id, type, data.MetadataEvent.UtcTimeStamp.ToLocalTime(), eventDto.OrganizationId);
    }

    private uint GetVideoPortFromEvent(MetadataDataRootDto eventDto)
    {
        Match match = videoSourceIndexRegex.Match(eventDto.MetadataEvent.Topic);
        if (match.Success && uint.TryParse(match.Groups[VideoSourceIndex].Value, out uint videoSourceIndex))
        {
            // Example: a topic ending in Camera2ProfileANY yields index 1; without a match the
            // default 0 is returned.
            return videoSourceIndex - 1u;
        }

        return DefaultVideoSourceIndex;
    }

    private string BuildSiteName(MetadataDataRootDto data)
    {
        string siteId = data.Device.Folder.Id;
        // SingleOrDefault throws if two sites share this id; with no match the raw id is used as
        // the name.
        Site? site = siteService.Sites.SingleOrDefault(s => s.Id == siteId);
        return site != null ? site.Name : siteId;
    }

    private string BuildDeviceName(MetadataDataRootDto data, uint videoSourceIndex)
    {
        // Name order: the device's own name, replaced by a stored name for its serial number, and
        // for multiport devices replaced again by the stored name of the camera whose video source
        // index matches.
        string deviceName = data.Device.Name;
        if (nameService.TryGetName((SerialNumber)data.Device.SerialNumber, out string? name))
        {
            deviceName = name;
        }

        if (cameraService.IsMultiportDevice((SerialNumber)data.Device.SerialNumber))
        {
            // Only the first camera with the matching index is used; if none exists or it has no
            // stored name, the device-level name is kept.
            Camera? camera = cameraService.GetCamerasForDevice((SerialNumber)data.Device.SerialNumber)
                .FirstOrDefault(c => c.VideoSourceIndex == videoSourceIndex);
            if (camera != null && nameService.TryGetName(camera.Id, out string? viewareaName))
            {
                return viewareaName;
            }
        }

        return deviceName;
    }
}

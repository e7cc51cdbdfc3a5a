// Stand-in for the maker's Vapix action rules API (Telvonex.Vapix.ActionRules.Actions.V2): the second version's action templates.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Telvonex.Vapix.ActionRules.Actions.V2
{
    public enum LedColor
    {
        Green,
        Yellow,
        Red
    }

    public class RecordToLocalStorageUnlimited : Action
    {
        public const string TemplateId = "com.telvonex.action.unlimited.recording.storage";

        public RecordToLocalStorageUnlimited(string name, string streamOptions, int preBuffer, int postBuffer, string storageId)
            : base(name, TemplateId, new Dictionary<string, string>
            {
                { "stream_options", streamOptions },
                { "pre_duration", preBuffer.ToString(CultureInfo.InvariantCulture) },
                { "post_duration", postBuffer.ToString(CultureInfo.InvariantCulture) },
                { "storage_id", storageId }
            })
        {
            this.StreamOptions = streamOptions;
            this.PreBuffer = preBuffer;
            this.PostBuffer = postBuffer;
            this.StorageId = storageId;
        }

        public string StreamOptions { get; }

        public int PreBuffer { get; }

        public int PostBuffer { get; }

        public string StorageId { get; }
    }

    public class RecordWithRecordingGroup : Action
    {
        public const string TemplateId = "com.telvonex.action.recording_group.record";

        public RecordWithRecordingGroup(string name, string recordingGroupId)
            : base(name, TemplateId, new Dictionary<string, string> { { "recording_group", recordingGroupId } })
        {
            this.RecordingGroupId = recordingGroupId;
        }

        public string RecordingGroupId { get; }
    }

    public class RecordToLocalStorageFixed : Action
    {
        public const string TemplateId = "com.telvonex.action.fixed.recording.storage.v2";

        public RecordToLocalStorageFixed(string name, string streamOptions, int duration, string storageId)
            : base(name, TemplateId, new Dictionary<string, string>
            {
                { "stream_options", streamOptions },
                { "duration", duration.ToString(CultureInfo.InvariantCulture) },
                { "storage_id", storageId }
            })
        {
            this.StreamOptions = streamOptions;
            this.Duration = duration;
            this.StorageId = storageId;
        }

        public string StreamOptions { get; }

        public int Duration { get; }

        public string StorageId { get; }
    }

    public class LedControlUnlimited : Action
    {
        public const string TemplateId = "com.telvonex.action.unlimited.ledcontrol";

        public LedControlUnlimited(string name, string led, IEnumerable<LedColor> colors, int interval)
            : base(name, TemplateId, new Dictionary<string, string>
            {
                { "led", led },
                { "color", string.Join(",", colors.Select(c => c.ToString().ToLowerInvariant())) },
                { "interval", interval.ToString(CultureInfo.InvariantCulture) }
            })
        {
        }
    }
}

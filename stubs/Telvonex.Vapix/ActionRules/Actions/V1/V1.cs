// Stand-in for the maker's Vapix action rules API (Telvonex.Vapix.ActionRules.Actions.V1): the first version's action templates.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Telvonex.Vapix.ActionRules.Actions.V1
{
    public enum LedColor
    {
        Green,
        Yellow,
        Red
    }

    public enum LedDuration
    {
        WhileActive,
        Forever
    }

    public class RecordToLocalStorage : Action
    {
        public const string TemplateId = "com.telvonex.action.fixed.recording.storage";

        public RecordToLocalStorage(string name, string streamOptions, int preBuffer, int postBuffer, bool isRunningAsLongAsActive, string storageId)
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
            this.IsRunningAsLongAsActive = isRunningAsLongAsActive;
            this.StorageId = storageId;
        }

        public string StreamOptions { get; }

        public int PreBuffer { get; }

        public int PostBuffer { get; }

        public bool IsRunningAsLongAsActive { get; }

        public string StorageId { get; }
    }

    public class LedControl : Action
    {
        public const string TemplateId = "com.telvonex.action.fixed.ledcontrol";

        public LedControl(string name, string led, IEnumerable<LedColor> colors, LedDuration duration, int interval)
            : base(name, TemplateId, new Dictionary<string, string>
            {
                { "led", led },
                { "color", string.Join(",", colors.Select(c => c.ToString().ToLowerInvariant())) },
                { "duration", duration.ToString().ToLowerInvariant() },
                { "interval", interval.ToString(CultureInfo.InvariantCulture) }
            })
        {
        }
    }
}

// Stand-in for the maker's Vapix API (Telvonex.Vapix.ActionRules.Actions.V2): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.ActionRules.Actions.V2
{
    public class RecordWithRecordingGroup : Actions.Action
    {
        public const string Template = "com.telvonex.action.recording_group.record";

        public RecordWithRecordingGroup(string name, string recordingGroupId)
            : base(name, Template, new Dictionary<string, string> { { "recording_group", recordingGroupId } })
        {
            this.RecordingGroupId = recordingGroupId;
        }

        public static string TemplateId => Template;

        public string RecordingGroupId { get; }
    }
}

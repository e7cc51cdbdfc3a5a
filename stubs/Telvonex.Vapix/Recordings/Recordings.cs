// Stand-in for the maker's Vapix API (Telvonex.Vapix.Recordings): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Recordings
{
    public class VapixRecording
    {
    }

    public enum RecordingStatus
    {
        Unknown
    }
}

// Stand-in for the maker's Vapix API (Telvonex.Vapix.Recordings.Storage): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Recordings.Storage
{
    public class StorageLimit
    {
        public StorageLimit(string diskId, long size, long usedSize)
        {
            this.DiskId = diskId;
            this.Size = size;
            this.UsedSize = usedSize;
        }

        public string DiskId { get; }

        public long Size { get; }

        public long UsedSize { get; }
    }
}

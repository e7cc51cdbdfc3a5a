// Stand-in for the maker's media streaming library (Telvonex.MediaStreaming.Containers.Matroska): the read method a SourceReadFilter reads through.
using System;

namespace Telvonex.MediaStreaming.Containers.Matroska
{
    public class SourceReader
    {
        public SourceReader(Func<byte[], int, int, int> read)
        {
            this.Read = read ?? throw new ArgumentNullException(nameof(read));
        }

        public Func<byte[], int, int, int> Read { get; }
    }
}

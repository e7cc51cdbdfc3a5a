// Stand-in for the maker's Telvonex.Web library: the firmware service that firmware files are
// downloaded from.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Web.Firmware
{
    public interface IFirmwareService
    {
        /// <summary>
        /// Sets the key sent with each request and the address the firmware ids are under.
        /// </summary>
        void Initialize(string apiKey, string baseUrl);

        /// <summary>
        /// Writes the firmware file to the stream, reporting the fraction received (0 to 1).
        /// </summary>
        Task DownloadAsync(int firmwareId, Stream destination, IProgress<double> progress, CancellationToken ct);
    }
}

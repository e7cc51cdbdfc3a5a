// Stand-in for the maker's Telvonex.Web library: downloads a firmware file by id over HTTP from
// {baseUrl}/{firmwareId}/download, the key in an "apikey" header.
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Web.Firmware
{
    public sealed class FirmwareService : IFirmwareService
    {
        private static readonly HttpClient Client = new HttpClient();
        private string apiKey;
        private string baseUrl;

        public void Initialize(string apiKey, string baseUrl)
        {
            this.apiKey = apiKey;
            this.baseUrl = baseUrl;
        }

        public async Task DownloadAsync(int firmwareId, Stream destination, IProgress<double> progress, CancellationToken ct)
        {
            if (this.baseUrl == null)
            {
                throw new InvalidOperationException("The firmware service is not initialized.");
            }

            var uri = new Uri(this.baseUrl.TrimEnd('/') + "/" + firmwareId.ToString(CultureInfo.InvariantCulture) + "/download");
            using (var request = new HttpRequestMessage(HttpMethod.Get, uri))
            {
                request.Headers.TryAddWithoutValidation("apikey", this.apiKey);
                HttpResponseMessage response;
                try
                {
                    response = await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, ct);
                }
                catch (HttpRequestException e)
                {
                    throw new NoContactWebException(e.Message);
                }

                using (response)
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new TelvonexWebProtocolException($"Firmware {firmwareId}: {(int)response.StatusCode} {response.ReasonPhrase}");
                    }

                    long? length = response.Content.Headers.ContentLength;
                    using (var source = await response.Content.ReadAsStreamAsync(ct))
                    {
                        var buffer = new byte[81920];
                        long received = 0;
                        int read;
                        while ((read = await source.ReadAsync(buffer, 0, buffer.Length, ct)) > 0)
                        {
                            await destination.WriteAsync(buffer, 0, read, ct);
                            received += read;
                            if (length > 0)
                            {
                                progress?.Report((double)received / length.Value);
                            }
                        }
                    }

                    progress?.Report(1.0);
                }
            }
        }
    }
}

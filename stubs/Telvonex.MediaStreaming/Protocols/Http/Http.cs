// Stand-in for the maker's media streaming library (Telvonex.MediaStreaming.Protocols.Http): the HTTP requests and responses of a streaming session.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.MediaStreaming.Protocols.Http
{
    public delegate Task<IEnumerable<byte>> ReadDataAsync(int count, CancellationToken ct);

    public delegate Task WriteDataAsync(IEnumerable<byte> data, CancellationToken ct);

    public interface IDataChannel
    {
        Task<IEnumerable<byte>> ReadAsync(int numberBytes, CancellationToken ct);

        Task WriteAsync(IEnumerable<byte> data, CancellationToken ct);
    }

    public class HttpException : Exception
    {
        public HttpException(string message)
            : base(message)
        {
        }
    }

    public class HttpRequest
    {
        public HttpRequest(HttpMethod method, Uri uri)
        {
            this.Method = method;
            this.Uri = uri;
        }

        public HttpMethod Method { get; }

        public Uri Uri { get; }

        public override string ToString()
        {
            return $"{this.Method} {this.Uri}";
        }
    }

    public class HttpResponse
    {
        public HttpResponse(int statusCode, string reasonPhrase)
        {
            this.StatusCode = statusCode;
            this.ReasonPhrase = reasonPhrase;
        }

        public int StatusCode { get; }

        public string ReasonPhrase { get; }

        public byte[] ToByteArray()
        {
            return Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, "HTTP/1.1 {0} {1}\r\n\r\n", this.StatusCode, this.ReasonPhrase));
        }
    }

    public interface IHttpRequestReader
    {
        Task<HttpRequest> ReadRequestExcludingBodyAsync(ReadDataAsync readDataAsync, CancellationToken ct);
    }

    /// <summary>Reads the request line and headers, byte by byte up to the blank line; the body is left unread.</summary>
    internal class HttpRequestReader : IHttpRequestReader
    {
        private const int MaxHeaderLength = 8192;

        public async Task<HttpRequest> ReadRequestExcludingBodyAsync(ReadDataAsync readDataAsync, CancellationToken ct)
        {
            var text = new StringBuilder();
            while (!text.ToString().EndsWith("\r\n\r\n", StringComparison.Ordinal))
            {
                if (text.Length > MaxHeaderLength)
                {
                    throw new HttpException("HTTP header too long.");
                }

                var data = await readDataAsync(1, ct).ConfigureAwait(false);
                text.Append((char)data.Single());
            }

            var requestLine = text.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None)[0].Split(' ');
            if (requestLine.Length != 3 || !requestLine[2].StartsWith("HTTP/", StringComparison.Ordinal) ||
                !Uri.TryCreate(requestLine[1], UriKind.RelativeOrAbsolute, out var uri))
            {
                throw new HttpException("Invalid request line: " + string.Join(" ", requestLine));
            }

            return new HttpRequest(new HttpMethod(requestLine[0]), uri);
        }
    }

    public class StreamingRequest
    {
        public StreamingRequest(Guid identifier, TimeSpan? position = null)
        {
            this.Identifier = identifier;
            this.Position = position;
        }

        public Guid Identifier { get; }

        public TimeSpan? Position { get; }
    }

    public class StreamingRequestException : Exception
    {
        public StreamingRequestException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}

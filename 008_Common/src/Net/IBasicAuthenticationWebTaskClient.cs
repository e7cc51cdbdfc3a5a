/*
 * Public web client contract with overloads for posting strings, getting strings and opening a
 * read stream. Credentials are optional on the post and get overloads but required for the stream.
 * Every call may pass an HTTP timeout, and null leaves the timeout to the implementation.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Net
{
    public interface IBasicAuthenticationWebTaskClient
    {
        Task<string> PostStringAsync(Uri uri, string contentData, CancellationToken ct, TimeSpan? httpTimeout = null);

        Task<string> PostStringAsync(Uri uri, string contentData, NetworkCredential credentials, CancellationToken ct,
            TimeSpan? httpTimeout = null);

        /// <summary>
        /// The fullest post overload, adding a content type to the credential overload.
        /// </summary>
        Task<string> PostStringAsync(Uri uri, string contentData, NetworkCredential credentials,
            string contentType, CancellationToken ct, TimeSpan? httpTimeout = null);

        Task<string> GetStringAsync(Uri uri, CancellationToken ct, TimeSpan? httpTimeout = null);

        Task<string> GetStringAsync(Uri uri, NetworkCredential credentials, CancellationToken ct, TimeSpan? httpTimeout = null);

        /// <summary>
        /// Returns a Stream rather than a string, so the caller can read the response while it
        /// arrives.
        /// </summary>
        Task<Stream> OpenReadTaskAsync(Uri monitorUrl, NetworkCredential credentials, CancellationToken ct, TimeSpan? httpTimeout = null);
    }
}

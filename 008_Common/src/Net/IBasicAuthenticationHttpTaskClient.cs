/*
 * Internal HTTP contract where each request carries its own NetworkCredential and
 * CancellationToken. It covers uploading a string, downloading a string and opening a response
 * stream.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Net
{
    internal interface IBasicAuthenticationHttpTaskClient
    {
        Task<string> UploadStringAsync(Uri uri, NetworkCredential credentials, string contentData, CancellationToken ct);

        /// <summary>
        /// Same as the previous upload overload, plus an explicit content type.
        /// </summary>
        Task<string> UploadStringAsync(Uri uri, NetworkCredential credentials, string contentData, string contentType, CancellationToken ct);

        Task<string> DownloadStringAsync(Uri uri, NetworkCredential credentials, CancellationToken ct);

        Task<Stream> OpenReadTaskAsync(Uri uri, NetworkCredential credentials, CancellationToken ct);
    }
}

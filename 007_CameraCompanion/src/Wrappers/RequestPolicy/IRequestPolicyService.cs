/*
 * Runs device requests for a Uri, with or without a result, and returns Polly policies for HTTP
 * responses and for refreshes; the Uri for CreateRefreshPolicy defaults to null.
 */
namespace CameraCompanion.Wrappers.RequestPolicy
{
    using Polly;
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;

    internal interface IRequestPolicyService
    {
        Task ExecuteDeviceRequestAsync(Func<Task> action, Uri uri);
        Task<T> ExecuteDeviceRequestAsync<T>(Func<Task<T>> action, Uri uri);
        IAsyncPolicy<HttpResponseMessage> GetGenericHttpPolicy(Uri uri);
        IAsyncPolicy CreateRefreshPolicy(Uri uri = null);
    }
}

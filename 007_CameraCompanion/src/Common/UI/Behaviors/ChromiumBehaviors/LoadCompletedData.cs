/*
 * Holds an immutable record of one finished resource load: its URL, completion status, resource
 * type and HTTP status code. The behavior focuses the browser when Status is Success and passes
 * the record to its command.
 */
using CefSharp;
namespace CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors;

public class LoadCompletedData
{
    public string RequestUrl { get; }
    public UrlRequestStatus Status { get; }
    public ResourceType RequestResourceType { get; }
    public int ResponseStatusCode { get; }

    public LoadCompletedData(
        string requestUrl,
        UrlRequestStatus status,
        ResourceType requestResourceType,
        int responseStatusCode)
    {
        RequestUrl = requestUrl;
        Status = status;
        RequestResourceType = requestResourceType;
        ResponseStatusCode = responseStatusCode;
    }

    /// <summary>
    /// Formats all four fields on one line for logging.
    /// </summary>
    public override string ToString() 
        => string.Format(
            "Url: {0}, Status: {1}, ResourceType: {2}, ResponseStatusCode: {3}",
            RequestUrl,
            Status,
            RequestResourceType,
            ResponseStatusCode);
}

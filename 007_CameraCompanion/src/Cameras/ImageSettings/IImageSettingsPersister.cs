/*
 * Declares one asynchronous write of a batch of name-value parameters to a camera, cancellable by
 * token.
 */
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Specialized;

namespace CameraCompanion.Cameras.ImageSettings
{
    public interface IImageSettingsPersister
    {
        Task SetParametersAsync(Camera camera, NameValueCollection parameters, CancellationToken ct);
    }
}

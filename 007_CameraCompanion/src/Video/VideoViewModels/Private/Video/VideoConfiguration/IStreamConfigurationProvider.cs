/*
 * Produces a StreamConfiguration for a given ConnectionPoint as an asynchronous, cancellable
 * operation. Only the connection point is passed in, so any other input the configuration needs
 * has to come from the implementation's own dependencies.
 */
namespace CameraCompanion.Video.VideoViewModels.Private.Video.VideoConfiguration
{
    using Telvonex.MediaEngine.Streaming;
    using CameraCompanion.Common;
    using CameraCompanion.Devices;
    using CameraCompanion.Media.StreamingSessions;
    using CameraCompanion.Video.VideoViewModels.Private.Video.VideoConfiguration.Dewarp;
    using Microsoft.Extensions.Logging;
    using System.Collections.Immutable;
    using System.Reactive.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    internal interface IStreamConfigurationProvider
    {
        Task<StreamConfiguration> GetAsync(ConnectionPoint connectionPoint, CancellationToken ct);
    }
}

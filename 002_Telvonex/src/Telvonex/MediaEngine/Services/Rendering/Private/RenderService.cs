/*
 * Owns the native render surfaces of one window and the media streams that play in them. A caller
 * creates a surface, opens a stream on it to get an IStreamController, moves, shows or hides the
 * surface, and finally removes it; Dispose tears everything down. The surface-to-stream map is the
 * only shared state and is touched only under a lock on itself. Opening streams, disposing them
 * and calling the window run outside that lock.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Private;
using MediaEngine_Intermediate_Utility;
using MediaEngine_Intermediate_WindowHandling;

namespace Telvonex.MediaEngine.Services.Rendering.Private
{
    /// <summary>
    /// Creates the render surfaces of one render window as native child windows and runs one
    /// <see cref="MediaStream"/> per surface, made when the first stream opens on it. Removing a
    /// surface disposes its stream, which destroys the surface window once the graph has closed.
    /// </summary>
    internal class RenderService : IRenderService
    {
        private readonly RenderSurfaceInterface renderSurfaceInterface;
        private readonly SolidColorBrush backgroundColor;
        /// <summary>
        /// Holds at most one stream per surface, and a surface that never opened a stream has no
        /// entry.
        /// </summary>
        private readonly IDictionary<RenderSurfaceId, MediaStream> mediaStreams = new Dictionary<RenderSurfaceId, MediaStream>();

        public RenderService(RenderWindowId renderWindowId, SolidColorBrush backgroundColor)
        {
            this.renderSurfaceInterface = new RenderSurfaceInterface(renderWindowId.Handle);
            this.backgroundColor = backgroundColor;
        }

        public RenderSurfaceId CreateRenderSurface(Point position, Size size)
        {
            // Coordinates are truncated toward zero, so a position of 10.7 becomes 10.
            var handle = this.renderSurfaceInterface.CreateChildWindow((int)position.X, (int)position.Y, (int)size.Width, (int)size.Height);
            return new RenderSurfaceId(handle);
        }

        public void RemoveRenderSurface(RenderSurfaceId id)
        {
            MediaStream mediaStream;
            lock (this.mediaStreams)
            {
                if (this.mediaStreams.TryGetValue(id, out mediaStream))
                {
                    this.mediaStreams.Remove(id);
                }
            }

            // Disposal runs outside the lock; a surface without a stream has nothing else to
            // destroy its window, so the window is destroyed here.
            if (mediaStream != null)
            {
                mediaStream.Dispose();
            }
            else
            {
                RenderSurfaceInterface.DestroyWindow(id.Handle);
            }
        }

        public void SetRenderSurfaceGeometry(RenderSurfaceId id, Point position, Size size)
        {
            // The window is resized before the stream is told, and a surface without a stream just
            // moves.
            RenderSurfaceInterface.SetClientRectangle(id.Handle, position, size);
            this.FindMediaStream(id)?.UpdateRenderSurfaceGeometry();
        }

        public void SetSurfaceVisibility(RenderSurfaceId id, bool visible)
        {
            if (visible)
            {
                RenderSurfaceInterface.ShowWindow(id.Handle);
            }
            else
            {
                RenderSurfaceInterface.HideWindow(id.Handle);
            }
        }

        public bool IsSurfaceVisible(RenderSurfaceId id)
        {
            return Win32Utility.IsWindowVisible(id.Handle);
        }

        public Task<IStreamController> OpenStreamAsync(RenderSurfaceId id, StreamConfiguration configuration, CancellationToken ct)
        {
            if (ct.IsCancellationRequested)
            {
                // A token that is already cancelled returns a cancelled task and creates no
                // stream.
                return Task.FromCanceled<IStreamController>(ct);
            }

            MediaStream mediaStream;
            lock (this.mediaStreams)
            {
                // Get-or-create runs under the lock, so two opens on one surface share a single
                // stream.
                if (!this.mediaStreams.TryGetValue(id, out mediaStream))
                {
                    mediaStream = new MediaStream(id.Handle);
                    this.mediaStreams.Add(id, mediaStream);
                }
            }

            // Without a colour of its own, the stream clears to the render window's background.
            configuration.RendererConfiguration.ClearColor = configuration.RendererConfiguration.ClearColor ?? this.backgroundColor;

            // Continuations run asynchronously, so awaiting code does not run inside the stream's
            // completion callback.
            var completion = new TaskCompletionSource<IStreamController>(TaskCreationOptions.RunContinuationsAsynchronously);
            mediaStream.BeginOpen(
                configuration,
                asyncResult =>
                {
                    try
                    {
                        // EndWorkItem rethrows an open failure, and a MediaStreamException faults
                        // the returned task.
                        AsyncDispatcher.EndWorkItem<object>(asyncResult);
                    }
                    catch (MediaStreamException e)
                    {
                        completion.TrySetException(e);
                        return;
                    }

                    // A stream opened for a caller that gave up is closed again.
                    if (ct.IsCancellationRequested)
                    {
                        // The token is checked only after opening completes, and the closed stream
                        // stays in the map for its surface.
                        mediaStream.Close();
                        completion.TrySetCanceled(ct);
                        return;
                    }

                    // The MediaStream is passed in as the controller's runtime control.
                    completion.TrySetResult(new StreamController(mediaStream, configuration));
                });
            return completion.Task;
        }

        public void Dispose()
        {
            List<MediaStream> mediaStreamsToDispose;
            lock (this.mediaStreams)
            {
                mediaStreamsToDispose = this.mediaStreams.Values.ToList();
                // The map is copied and cleared under the lock, then the streams are disposed
                // outside it; the surface interface goes last, after every stream.
                this.mediaStreams.Clear();
            }

            mediaStreamsToDispose.ForEach(mediaStream => mediaStream.Dispose());
            this.renderSurfaceInterface.Dispose();
        }

        private MediaStream FindMediaStream(RenderSurfaceId id)
        {
            lock (this.mediaStreams)
            {
                this.mediaStreams.TryGetValue(id, out var mediaStream);
                // Null when the surface has no stream.
                return mediaStream;
            }
        }
    }
}

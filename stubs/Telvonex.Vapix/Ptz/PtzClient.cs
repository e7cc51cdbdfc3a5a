// Stand-in for the maker's Vapix PTZ client (com/ptz.cgi): the pan, tilt, zoom and presets a camera keeps (each preset
// where it was saved; going to one moves the camera there).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Vapix.Ptz
{
    public enum PtzDirection
    {
        Up,
        Down,
        Left,
        Right
    }

    public class PtzCapabilities
    {
        public PtzCapabilities(bool hasAuxSupport, bool hasPanTiltSupport, bool hasHomeSupport, bool hasZoomSupport = false)
        {
            this.HasAuxSupport = hasAuxSupport;
            this.HasPanTiltSupport = hasPanTiltSupport;
            this.HasHomeSupport = hasHomeSupport;
            this.IsZoomSupported = hasZoomSupport;
        }

        public bool HasAuxSupport { get; }

        public bool HasPanTiltSupport { get; }

        public bool HasHomeSupport { get; }

        public bool IsZoomSupported { get; }

        public bool IsPtzSupported => this.HasPanTiltSupport || this.IsZoomSupported;
    }

    public class PtzPosition
    {
        public PtzPosition(float pan, float tilt, int zoom, int? focus = null)
        {
            this.Pan = pan;
            this.Tilt = tilt;
            this.Zoom = zoom;
            this.Focus = focus;
        }

        public float Pan { get; }

        public float Tilt { get; }

        public int Zoom { get; }

        public int? Focus { get; }

        public bool? Autofocus { get; set; }
    }

    public class PtzCenterCoordinates
    {
        public PtzCenterCoordinates(int x, int y, int imageWidth, int imageHeight)
        {
            this.X = x;
            this.Y = y;
            this.ImageWidth = imageWidth;
            this.ImageHeight = imageHeight;
        }

        public int X { get; }

        public int Y { get; }

        public int ImageWidth { get; }

        public int ImageHeight { get; }
    }

    public interface IPtzClient
    {
        Task<PtzCapabilities> GetPtzCapabilitiesAsync(VapixVideoSource source, CancellationToken cancellationToken);

        Task<PtzPosition> GetPtzPositionAsync(VapixVideoSource source, CancellationToken cancellationToken);

        Task CenterAsync(VapixVideoSource source, PtzCenterCoordinates centerCoordinates, CancellationToken cancellationToken);

        Task MoveAsync(VapixVideoSource source, PtzDirection direction, CancellationToken cancellationToken);

        Task ContinuousPanTiltMoveAsync(VapixVideoSource source, int panSpeed, int tiltSpeed, CancellationToken cancellationToken);

        Task ContinuousZoomAsync(VapixVideoSource source, int zoomSpeed, CancellationToken cancellationToken);

        Task ZoomAsync(VapixVideoSource source, int steps, CancellationToken cancellationToken);

        Task<IDictionary<int, string>> GetPresetsAsync(VapixVideoSource source, CancellationToken cancellationToken);

        Task GotoPresetAsync(VapixVideoSource source, int presetId, CancellationToken cancellationToken);

        Task AddPresetAsync(VapixVideoSource source, string presetName, CancellationToken cancellationToken);

        Task RemovePresetAsync(VapixVideoSource source, int presetId, CancellationToken cancellationToken);

        Task SetParametersAsync(VapixVideoSource source, NameValueCollection parameters, CancellationToken cancellationToken);
    }

    internal class PtzClient : IPtzClient
    {
        private class State
        {
            public readonly Dictionary<int, PtzPosition> Positions = new Dictionary<int, PtzPosition>();
            public readonly Dictionary<int, SortedDictionary<int, string>> Presets = new Dictionary<int, SortedDictionary<int, string>>();
            public readonly Dictionary<int, NameValueCollection> Parameters = new Dictionary<int, NameValueCollection>();

            /// <summary>Where each preset was saved, by video source and preset id.</summary>
            public readonly Dictionary<(int, int), PtzPosition> PresetPositions = new Dictionary<(int, int), PtzPosition>();
        }

        public Task<PtzCapabilities> GetPtzCapabilitiesAsync(VapixVideoSource source, CancellationToken cancellationToken)
        {
            var state = DeviceHost.Authorized(source.Device);
            lock (state)
            {
                var supported = state.Matching("PTZ.Limit.L" + (source.VideoSourceIndex + 1)).Any();
                return Task.FromResult(new PtzCapabilities(false, supported, supported, supported));
            }
        }

        public Task<PtzPosition> GetPtzPositionAsync(VapixVideoSource source, CancellationToken cancellationToken)
        {
            return Task.FromResult(this.Update(source, p => p));
        }

        public Task CenterAsync(VapixVideoSource source, PtzCenterCoordinates centerCoordinates, CancellationToken cancellationToken)
        {
            this.Update(source, p => new PtzPosition(p.Pan + centerCoordinates.X - centerCoordinates.ImageWidth / 2f, p.Tilt + centerCoordinates.ImageHeight / 2f - centerCoordinates.Y, p.Zoom, p.Focus));
            return Task.CompletedTask;
        }

        public Task MoveAsync(VapixVideoSource source, PtzDirection direction, CancellationToken cancellationToken)
        {
            var pan = direction == PtzDirection.Left ? -1 : direction == PtzDirection.Right ? 1 : 0;
            var tilt = direction == PtzDirection.Down ? -1 : direction == PtzDirection.Up ? 1 : 0;
            this.Update(source, p => new PtzPosition(p.Pan + pan, p.Tilt + tilt, p.Zoom, p.Focus));
            return Task.CompletedTask;
        }

        public Task ContinuousPanTiltMoveAsync(VapixVideoSource source, int panSpeed, int tiltSpeed, CancellationToken cancellationToken)
        {
            this.Update(source, p => new PtzPosition(p.Pan + panSpeed, p.Tilt + tiltSpeed, p.Zoom, p.Focus));
            return Task.CompletedTask;
        }

        public Task ContinuousZoomAsync(VapixVideoSource source, int zoomSpeed, CancellationToken cancellationToken)
        {
            this.Update(source, p => new PtzPosition(p.Pan, p.Tilt, p.Zoom + zoomSpeed, p.Focus));
            return Task.CompletedTask;
        }

        public Task ZoomAsync(VapixVideoSource source, int steps, CancellationToken cancellationToken)
        {
            this.Update(source, p => new PtzPosition(p.Pan, p.Tilt, p.Zoom + steps, p.Focus));
            return Task.CompletedTask;
        }

        public Task<IDictionary<int, string>> GetPresetsAsync(VapixVideoSource source, CancellationToken cancellationToken)
        {
            var presets = this.Presets(source);
            lock (presets)
            {
                return Task.FromResult<IDictionary<int, string>>(new Dictionary<int, string>(presets));
            }
        }

        /// <summary>Moves the camera to the position the preset was saved at.</summary>
        public Task GotoPresetAsync(VapixVideoSource source, int presetId, CancellationToken cancellationToken)
        {
            var presets = this.Presets(source);
            lock (presets)
            {
                if (!presets.ContainsKey(presetId))
                {
                    throw new VapixException($"No preset {presetId} on {source.Device}.");
                }
            }

            var state = DeviceHost.Authorized(source.Device).Get<State>();
            this.Update(source, p =>
            {
                lock (state)
                {
                    return state.PresetPositions.TryGetValue((source.VideoSourceIndex, presetId), out var saved) ? saved : p;
                }
            });
            return Task.CompletedTask;
        }

        public Task AddPresetAsync(VapixVideoSource source, string presetName, CancellationToken cancellationToken)
        {
            var presets = this.Presets(source);
            lock (presets)
            {
                var id = 1;
                while (presets.ContainsKey(id))
                {
                    id++;
                }

                presets[id] = presetName;
                var position = this.Update(source, p => p);
                var state = DeviceHost.Authorized(source.Device).Get<State>();
                lock (state)
                {
                    state.PresetPositions[(source.VideoSourceIndex, id)] = position;
                }
            }

            return Task.CompletedTask;
        }

        public Task RemovePresetAsync(VapixVideoSource source, int presetId, CancellationToken cancellationToken)
        {
            var presets = this.Presets(source);
            lock (presets)
            {
                presets.Remove(presetId);
            }

            var state = DeviceHost.Authorized(source.Device).Get<State>();
            lock (state)
            {
                state.PresetPositions.Remove((source.VideoSourceIndex, presetId));
            }

            return Task.CompletedTask;
        }

        public Task SetParametersAsync(VapixVideoSource source, NameValueCollection parameters, CancellationToken cancellationToken)
        {
            var state = DeviceHost.Authorized(source.Device).Get<State>();
            lock (state)
            {
                if (!state.Parameters.TryGetValue(source.VideoSourceIndex, out var stored))
                {
                    stored = state.Parameters[source.VideoSourceIndex] = new NameValueCollection();
                }

                stored.Add(parameters);
            }

            return Task.CompletedTask;
        }

        private SortedDictionary<int, string> Presets(VapixVideoSource source)
        {
            var state = DeviceHost.Authorized(source.Device).Get<State>();
            lock (state)
            {
                if (!state.Presets.TryGetValue(source.VideoSourceIndex, out var presets))
                {
                    presets = state.Presets[source.VideoSourceIndex] = new SortedDictionary<int, string>();
                }

                return presets;
            }
        }

        private PtzPosition Update(VapixVideoSource source, Func<PtzPosition, PtzPosition> change)
        {
            var state = DeviceHost.Authorized(source.Device).Get<State>();
            lock (state)
            {
                state.Positions.TryGetValue(source.VideoSourceIndex, out var position);
                position = change(position ?? new PtzPosition(0, 0, 1));
                state.Positions[source.VideoSourceIndex] = position;
                return position;
            }
        }
    }
}

/*
 * Wraps the PTZ and parameter clients to drive the pan, tilt, zoom and presets of one camera video
 * source. Each call checks its arguments, turns the PtzDevice's serial number and video source
 * index into a VapixVideoSource, and forwards the request to ptzClient. After each movement
 * request completes, it publishes on CameraMovedObservable. A manual move publishes (-1, null) to
 * say no preset position is current, while going to a preset publishes the preset number with the
 * caller's context. The home preset is kept in a device parameter that is read and written through
 * paramClientWrapper rather than the PTZ client.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Reactive.Subjects;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Ptz;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.ImageSettings;
using CameraCompanion.Devices;
using CameraCompanion.Wrappers.Vapix.Param;

namespace CameraCompanion.LiveView.MechanicalPtz.Private
{
    [SingleInstance]
    internal class PtzService : IPtzService, IImageSettingsPersister
    {
        /// <summary>
        /// Returned by GetHomeAsync when the home parameter cannot be parsed as an integer.
        /// </summary>
        const int UninitializedPresetId = 0;
        /// <summary>
        /// Preset index used to build the home position parameter name.
        /// </summary>
        const int TemporaryPresetPositionNumber = 0;
        const int ZoomStop = 0;

        readonly IPtzClient ptzClient;
        readonly IToVapixDeviceConverter vapixDeviceConverter;
        readonly IParamClientWrapper paramClientWrapper;

        /// <summary>
        /// Published after manual moves; -1 with a null context means the camera no longer sits at
        /// a known preset.
        /// </summary>
        readonly (int presetPositionNumber, string context) invalidatedPresetPosition = (-1, null);
        readonly string vapixHomePositionParameter = Telvonex.Vapix.Parameters.PTZ.Preset.P(TemporaryPresetPositionNumber).HomePosition;

        /// <summary>
        /// Not readonly because Dispose sets it to null; after that, CameraMovedObservable also
        /// returns null.
        /// </summary>
        Subject<(int, string)> cameraMovedSubject = new Subject<(int, string)>();
        public IObservable<(int, string)> CameraMovedObservable => cameraMovedSubject;

        public PtzService(IPtzClient ptzClient, IToVapixDeviceConverter vapixDeviceConverter, IParamClientWrapper paramClientWrapper)
        {
            this.ptzClient = ptzClient;
            this.vapixDeviceConverter = vapixDeviceConverter;
            this.paramClientWrapper = paramClientWrapper;
        }

        public async Task CenterAsync(PtzDevice device, PtzCenterCoordinates centerCoordinates)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(centerCoordinates);

            await ptzClient.CenterAsync(GetVapixVideoSource(device),
                                        centerCoordinates,
                                        cancellationToken: default);

            // Published only after the request completes; if the request throws, subscribers hear
            // nothing.
            cameraMovedSubject.OnNext(invalidatedPresetPosition);
        }

        public async Task MoveAsync(PtzDevice device, PtzDirection direction)
        {
            Parameter.RequiresNotNull(device);

            await ptzClient.MoveAsync(GetVapixVideoSource(device),
                                      direction,
                                      cancellationToken: default);

            cameraMovedSubject.OnNext(invalidatedPresetPosition);
        }

        public async Task ContinuousPanTiltMoveAsync(PtzDevice device, int panSpeed, int tiltSpeed, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            await ptzClient.ContinuousPanTiltMoveAsync(GetVapixVideoSource(device),
                                                       panSpeed,
                                                       tiltSpeed,
                                                       ct);

            cameraMovedSubject.OnNext(invalidatedPresetPosition);
        }

        public async Task ZoomAsync(PtzDevice device, int steps)
        {
            Parameter.RequiresNotNull(device);

            await ptzClient.ZoomAsync(GetVapixVideoSource(device),
                                      steps,
                                      cancellationToken: default);

            cameraMovedSubject.OnNext(invalidatedPresetPosition);
        }

        public async Task ContinuousZoomAsync(PtzDevice device, int zoomSpeed, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            VapixVideoSource vapixVideoSource = GetVapixVideoSource(device);
            if (zoomSpeed == ZoomStop)
            {
                await ptzClient.ContinuousZoomAsync(vapixVideoSource, zoomSpeed, ct);
            }

            await ptzClient.ContinuousZoomAsync(vapixVideoSource, zoomSpeed, ct);

            cameraMovedSubject.OnNext(invalidatedPresetPosition);
        }

        public async Task<PtzPreset[]> GetPresetsAsync(PtzDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // Read first so each preset can be flagged. On a parse failure this is 0, so no preset
            // with a positive number is marked as home.
            int homePresetPosition = await GetHomeAsync(device, ct);

             // Sorted ascending by position number, so keys 3, 1, 2 give presets 1, 2, 3, with the
             // home flag set where the key equals the home value.
             return (await ptzClient.GetPresetsAsync(GetVapixVideoSource(device), cancellationToken: default))
                                    .Select(kvp => PtzPreset.Create(kvp.Key, kvp.Value, homePresetPosition == kvp.Key))
                                    .OrderBy(p => p.PositionNumber)
                                    .ToArray();
        }

        public async Task GotoPresetAsync(PtzDevice device, int presetId, CancellationToken ct, string context = null)
        {
            Parameter.RequiresNotNull(device);
            // Preset numbers start at 1; 0 and negative numbers are rejected before any request is
            // sent.
            Parameter.Requires(presetId > 0, "presetId must be greater than 0.");

            await ptzClient.GotoPresetAsync(GetVapixVideoSource(device), presetId, ct);
            // The preset number and context let subscribers tell a preset move apart from the (-1,
            // null) manual-move signal.
            cameraMovedSubject.OnNext((presetId, context));
        }

        public async Task AddPresetAsync(PtzDevice device, string presetName, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(presetName);

            await ptzClient.AddPresetAsync(GetVapixVideoSource(device),
                                           presetName,
                                           ct);
        }

        public async Task RemovePresetAsync(PtzDevice device, int presetId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.Requires(presetId > 0, "presetId must be greater than 0.");

            await ptzClient.RemovePresetAsync(GetVapixVideoSource(device),
                                              presetId,
                                              ct);
        }

        public async Task SetParametersAsync(Camera camera, NameValueCollection parameters, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNull(parameters);

            // Uses the converter's Camera overload instead of GetVapixVideoSource, because this
            // entry point receives a Camera, not a PtzDevice.
            VapixVideoSource vapixVideoSource = vapixDeviceConverter.ToVapixVideoSource(camera);

            await ptzClient.SetParametersAsync(vapixVideoSource, parameters, ct);
        }

        public async Task SetHomeAsync(PtzDevice device, int presetId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // The value is written in invariant culture, so preset 12 is stored as "12", which
            // int.TryParse in GetHomeAsync reads back.
            var parameters = new NameValueCollection { [vapixHomePositionParameter] = presetId.ToString(CultureInfo.InvariantCulture) };
            // The parameter is written for the whole device by serial number; the video source
            // index is not part of this request.
            await paramClientWrapper.SetParametersAsync(new Device(device.SerialNumber), parameters, ct);
        }

        public void Dispose()
        {
            // The null-conditional call makes a second Dispose a no-op.
            cameraMovedSubject?.Dispose();
            cameraMovedSubject = null;
        }

        private VapixVideoSource GetVapixVideoSource(PtzDevice device)
        {
            // Single mapping point from PtzDevice to the client's video source type; every
            // ptzClient call except SetParametersAsync goes through it.
            return vapixDeviceConverter.ToVapixVideoSource(device.SerialNumber, device.VideoSourceIndex);
        }

        private async Task<int> GetHomeAsync(PtzDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            var parameterValues = await paramClientWrapper.GetParametersAsync
                                                          (new Device(device.SerialNumber),
                                                           new[] { vapixHomePositionParameter },
                                                           ct);

            // A value that is not an integer fails to parse; it is logged and mapped to
            // UninitializedPresetId instead of throwing.
            bool isParsed = int.TryParse(parameterValues[vapixHomePositionParameter], out var value);
            if (!isParsed)
            {
                Log.Error($"Could not parse parameter: {vapixHomePositionParameter}.");
                return PtzService.UninitializedPresetId;
            }

            return isParsed ? value : PtzService.UninitializedPresetId;
        }
    }
}

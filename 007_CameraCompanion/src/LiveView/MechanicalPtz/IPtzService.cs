/*
 * Mechanical PTZ operations on a PtzDevice: centring on coordinates, stepwise move and zoom,
 * continuous pan/tilt and zoom by speed, and listing, going to, adding and removing presets or
 * setting the home preset. It also publishes camera movements as (int, string) pairs, persists
 * image settings, and is disposable.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.ImageSettings;
using Telvonex.Vapix.Ptz;

namespace CameraCompanion.LiveView.MechanicalPtz
{
    internal interface IPtzService : IImageSettingsPersister, IDisposable
    {
        IObservable<(int, string)> CameraMovedObservable { get; }

        Task CenterAsync(PtzDevice device, PtzCenterCoordinates centerCoordinates);

        Task MoveAsync(PtzDevice device, PtzDirection direction);

        Task ZoomAsync(PtzDevice device, int steps);

        Task ContinuousPanTiltMoveAsync(PtzDevice device, int panSpeed, int tiltSpeed, CancellationToken ct);

        Task ContinuousZoomAsync(PtzDevice device, int zoomSpeed, CancellationToken ct);

        Task<PtzPreset[]> GetPresetsAsync(PtzDevice device, CancellationToken ct);

        /// <summary>
        /// context is optional and defaults to null; all other preset calls take only the device,
        /// the id or name, and a token.
        /// </summary>
        Task GotoPresetAsync(PtzDevice device, int presetId, CancellationToken ct, string context = null);

        Task AddPresetAsync(PtzDevice device, string presetName, CancellationToken ct);

        Task RemovePresetAsync(PtzDevice device, int presetId, CancellationToken ct);

        /// <summary>
        /// Marks the preset with this id as the home position.
        /// </summary>
        Task SetHomeAsync(PtzDevice device, int presetId, CancellationToken ct);
    }
}

/*
 * Chooses the default grid size for the full-screen split view and the cameras shown in it, and
 * stores one camera layout per rows-by-columns pair. A stored size is used unless it is zero or
 * too big for the camera count; otherwise the square root of the camera count is used, capped at
 * 5. GetCameras prefers the stored layout for the requested grid. SaveSplitConfiguration replaces
 * that layout and makes the grid the new default.
 */
namespace CameraCompanion.LiveView.FullScreen.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Telvonex.Core;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.UIDispatcher;
    using global::Common.Settings;

    using CameraCompanion.Cameras;
    using CameraCompanion.LiveView.FullScreen.Split;

    internal class FullScreenSettingsService : IFullScreenSettingsService
    {
        private const int MaxSplitSize = 5;

        private readonly ICameraService cameraService;
        private readonly IFullScreenSplitSetting fullScreenSplitSetting;
        private readonly IDefaultFullScreenSplitSizeSetting splitSizeSetting;

        public FullScreenSettingsService(
            ICameraService cameraService,
            IFullScreenSplitSetting fullScreenSplitSetting,
            IDefaultFullScreenSplitSizeSetting splitSizeSetting)
        {
            Parameter.RequiresNotNull(cameraService, nameof(cameraService));
            Parameter.RequiresNotNull(fullScreenSplitSetting, nameof(fullScreenSplitSetting));
            Parameter.RequiresNotNull(splitSizeSetting, nameof(splitSizeSetting));

            this.cameraService = cameraService;
            this.fullScreenSplitSetting = fullScreenSplitSetting;
            this.splitSizeSetting = splitSizeSetting;
        }

        public uint DefaultSplitRows
        {
            get
            {
                // Index 0 holds rows and index 1 holds columns, as written by
                // SaveSplitConfiguration. With 4 cameras a stored 3 is too big, because 2x2
                // already fits all four, so DynamicSize gives 2.
                if (splitSizeSetting.Value[0] == 0 || IsTooBig(splitSizeSetting.Value[0]))
                {
                    return this.DynamicSize;
                }

                return splitSizeSetting.Value[0];
            }
        }

        public uint DefaultSplitColumns
        {
            get
            {
                if (splitSizeSetting.Value[1] == 0 || IsTooBig(splitSizeSetting.Value[1]))
                {
                    return this.DynamicSize;
                }

                return splitSizeSetting.Value[1];
            }
        }

        /// <summary>
        /// Smallest square side that fits every camera: 7 cameras give ceil(2.65) = 3, 30 cameras
        /// give 6, which is capped to 5, and no cameras give 1.
        /// </summary>
        private uint DynamicSize
        {
            get
            {
                var cameraCount = this.cameraService.Cameras.Count;
                if (cameraCount == 0)
                {
                    return 1;
                }

                return Math.Min((uint)Math.Ceiling(Math.Sqrt(cameraCount)), MaxSplitSize);
            }
        }

        /// <summary>
        /// A stored layout is returned as it is. Without one, at most rows times columns cameras
        /// are taken in service order, and with fewer cameras the service's own collection is
        /// returned.
        /// </summary>
        public IEnumerable<Camera> GetCameras(uint rows, uint columns)
        {
            var storedCameras = this.GetStoredCameras(rows, columns);
            if (storedCameras.Any())
            {
                return storedCameras;
            }

            var cameraCountSupportedByLayout = (int)(rows * columns);
            return this.cameraService.Cameras.Count >= cameraCountSupportedByLayout
                ? this.cameraService.Cameras.Take(cameraCountSupportedByLayout).ToList()
                : this.cameraService.Cameras;
        }

        public void SaveSplitConfiguration(IEnumerable<Camera> cameras, uint rows, uint columns)
        {
            Parameter.RequiresNotNull(cameras, nameof(cameras));
            Parameter.Requires(cameras.Any(), nameof(cameras));

            // Works on a copied list and assigns a new object to the setting, so the list inside
            // the current value is not modified in place. Only the first matching entry is
            // removed, and the new entry is appended.
            var splitConfigurations = this.GetSplitConfigurationForSafeModify();
            var currentIndex = splitConfigurations.List.IndexOf(
                config => config.Rows == rows && config.Columns == columns);
            if (currentIndex >= 0)
            {
                splitConfigurations.List.RemoveAt(currentIndex);
            }

            splitConfigurations.List.Add(new SplitConfiguration(cameras.Select(camera => camera.Id), rows, columns));
            this.fullScreenSplitSetting.Value = splitConfigurations;

            // Saving also makes this grid the default that DefaultSplitRows and
            // DefaultSplitColumns return.
            this.splitSizeSetting.Value = new[] { rows, columns };
        }

        /// <summary>
        /// A side is too big when a side one smaller already fits every camera. With 4 cameras,
        /// size 3 gives 4 &lt;= 4, which is true, and size 2 gives 4 &lt;= 1, which is false.
        /// </summary>
        private bool IsTooBig(uint size)
        {
            var totalCameras = this.cameraService.Cameras.Count;
            return totalCameras <= Math.Pow(size - 1, 2);
        }

        /// <summary>
        /// Returns an empty list when the setting has no value or no entry for this grid. Each
        /// stored id maps to the current camera with that id, or to an EmptyCamera when none
        /// exists, so slot positions are kept.
        /// </summary>
        private IEnumerable<Camera> GetStoredCameras(uint rows, uint columns)
        {
            var storedConfig = this.fullScreenSplitSetting.Value?.List
                .FirstOrDefault(config => config.Rows == rows && config.Columns == columns);
            if (storedConfig == null)
            {
                return new List<Camera>();
            }

            IList<Camera> storedCameras = new List<Camera>();
            foreach (var id in storedConfig.CameraIds.List)
            {
                var storedCamera =
                    this.cameraService.Cameras.FirstOrDefault(existingCamera => existingCamera.Id == new CameraId(id))
                    ?? new EmptyCamera();
                storedCameras.Add(storedCamera);
            }

            return storedCameras;
        }

        private SerializableList<SplitConfiguration> GetSplitConfigurationForSafeModify()
        {
            var replica = new SerializableList<SplitConfiguration> { List = new List<SplitConfiguration>() };
            foreach (var configuration in this.fullScreenSplitSetting.Value.List)
            {
                replica.List.Add(configuration);
            }

            return replica;
        }
    }
}

/*
 * Fetches camera snapshots through the image client, picks a resolution the device supports, and
 * caches the raw bytes for a minute per camera or source, resolution and video source index. Each
 * public fetch first asks the resolutions service what the device offers. It then lets the
 * desired-resolution service choose the best match for the requested size, which is 160x120 when
 * none is given. From that choice it builds a cache key and runs the download through the task
 * cache. Callers get a fresh MemoryStream over the cached bytes, which TryGetSnapshotAsBitmapAsync
 * turns into a frozen WPF BitmapImage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using CameraCompanion.Wrappers.Vapix.Image;
using JetBrains.Annotations;
using CameraCompanion.Testing.Attributes;

namespace CameraCompanion.Cameras.CameraSnapshot.Private
{
    [SingleInstance]
    [UsedImplicitly]
    [ExcludeCodeCoverage]
    [AccessedThroughDependencyInjection]
    internal class SnapshotService : ISnapshotService
    {
        [NotNull]
        private readonly IImageClientWrapper imageClientWrapper;
        [NotNull]
        private readonly IDesiredResolutionService desiredResolutionService;
        [NotNull]
        private readonly IResolutionsService resolutionsService;
        [NotNull]
        private readonly IStreamProfilesCache streamProfilesCache;
        [NotNull]
        private readonly IDefaultStreamProfileService defaultStreamProfileService;
        [NotNull]
        private readonly ITaskCache<string, byte[]> taskCache;

        /// <summary>
        /// Lifetime handed to the task cache provider. The cache is built once in the constructor,
        /// so changing this later has no effect.
        /// </summary>
        private readonly TimeSpan snapshotTimeToLiveDuration = TimeSpan.FromMinutes(1);
        /// <summary>
        /// Requested size used whenever a caller passes no desired resolution. This includes the
        /// high-profile path when no matching profile exists.
        /// </summary>
        private readonly Resolution defaultSnapshotResolution = new Resolution(160, 120);

        public SnapshotService(
            [NotNull] IImageClientWrapper imageClientWrapper,
            [NotNull] IDesiredResolutionService desiredResolutionService,
            [NotNull] IResolutionsService resolutionsService,
            [NotNull] IStreamProfilesCache streamProfilesCache,
            [NotNull] IDefaultStreamProfileService defaultStreamProfileService,
            [NotNull] Func<TimeSpan, ITaskCache<string, byte[]>> taskCacheProvider)
        {
            this.imageClientWrapper = imageClientWrapper;
            this.desiredResolutionService = desiredResolutionService;
            this.resolutionsService = resolutionsService;
            this.streamProfilesCache = streamProfilesCache;
            this.defaultStreamProfileService = defaultStreamProfileService;
            
            // The provider receives the one-minute lifetime, so the single cache this service uses
            // is built with it.
            this.taskCache = taskCacheProvider(snapshotTimeToLiveDuration);
        }

        /// <summary>
        /// Returns null instead of throwing when fetching fails with a VapixException or when the
        /// bytes cannot be decoded as a bitmap. Other exception types propagate to the caller.
        /// </summary>
        public async Task<BitmapImage> TryGetSnapshotAsBitmapAsync(
            Camera camera, 
            CancellationToken ct, 
            Resolution? desiredResolution = default, 
            bool useOverview = false,
            bool forceSnapshot = false)
        {
            Parameter.RequiresNotNull(camera);

            try
            {
                var snapshot = await GetSnapshotAsync(camera, ct, desiredResolution, useOverview, forceSnapshot);
                return GetSnapshotImage(snapshot, camera.Id);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to retrieve snapshot from {camera}. {e}");
            }

            return default;
        }

        public async Task<Stream> GetSnapshotAsync(
            Camera camera,
            CancellationToken ct,
            Resolution? desiredResolution = default,
            bool useOverview = false,
            bool forceSnapshot = false)
        {
            Parameter.RequiresNotNull(camera);

            string resolution = await GetResolutionAsync(camera, desiredResolution ?? defaultSnapshotResolution, ct);
            // Key example: camera id A, chosen resolution text R and source index 0 give "A_R_0".
            // When the camera reports no resolutions, resolution is null and the key becomes
            // "A__0". All such requests for that camera and source then share one entry.
            string cacheKey = $"{camera.Id}_{resolution}_{camera.VideoSourceIndex}";

            // Each caller gets its own MemoryStream over the cached array, so disposing one stream
            // leaves the bytes usable for others. The download lambda only runs when the cache
            // invokes it, and forceSnapshot is handed to the cache alongside it.
            return new MemoryStream(await taskCache.RunAsync(
                cacheKey,
                () => imageClientWrapper.GetSnapshotAsync(camera, useOverview, ct, resolution),
                forceSnapshot));
        }

        public async Task<Stream> GetSnapshotAsync(
            VapixVideoSource videoSource,
            CancellationToken ct,
            Resolution? desiredResolution = default,
            bool useOverview = false,
            bool forceSnapshot = false)
        {
            Parameter.RequiresNotNull(videoSource);

            string resolution = await GetResolutionAsync(videoSource, desiredResolution ?? defaultSnapshotResolution, ct);
            // Keyed by the source address instead of a camera id. A null resolution likewise
            // leaves an empty middle segment.
            string cacheKey = $"{videoSource.Address}_{resolution}_{videoSource.VideoSourceIndex}";

            return new MemoryStream(await taskCache.RunAsync(
                cacheKey,
                () => imageClientWrapper.GetSnapshotAsync(videoSource, useOverview, ct, resolution),
                forceSnapshot));
        }

        public async Task<Stream> GetHighProfileSnapshotAsync(
            Camera camera,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera);

            var profiles = await streamProfilesCache.GetStreamProfilesAsync(camera.Id);
            // Profile names are matched by ordinal prefix, so case differences count, and the
            // first match wins.
            var defaultHighProfile = profiles.FirstOrDefault(
                profile => profile.Name.StartsWith(defaultStreamProfileService.DefaultHighProfileNamePrefix, StringComparison.Ordinal));

            // With no matching profile the resolution is null and the call falls back to 160x120.
            // This path never uses the overview and never forces a refresh.
            return await GetSnapshotAsync(camera, ct, defaultHighProfile?.VideoResolution);
        }

        private static BitmapImage GetSnapshotImage(Stream streamSource, CameraId cameraId)
        {
            try
            {
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad makes EndInit read the whole stream into the image, which is what allows
                // the stream to be disposed right afterwards.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = streamSource;
                image.EndInit();
                // Freezing makes the image read-only, so it can be used on the UI thread whichever
                // thread finished the await.
                image.Freeze();
                streamSource.Dispose();

                Log.Info("The snapshot was successfully fetched from {0}", cameraId);
                return image;
            }
            catch (NotSupportedException e)
            {
                // On a decode failure the stream is not disposed here, and the method returns
                // null.
                Log.Error("Error bitmap on camera {0}, {1}", cameraId, e);
            }

            return null;
        }

        /// <summary>
        /// Returns null when the device lists no resolutions or the query fails with a
        /// VapixException. The image client then receives a null resolution.
        /// </summary>
        private async Task<string> GetResolutionAsync(Camera camera, Resolution desiredResolution, CancellationToken ct)
        {
            string resolution = null;

            IEnumerable<Resolution> resolutions;
            try
            {
                resolutions = await resolutionsService.GetResolutionsAsync(camera, ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Error when acquiring resolutions from {camera}. {e}.");
                resolutions = new List<Resolution>();
            }

            if (resolutions.Any())
            {
                resolution = desiredResolutionService
                    .CalculateBestResolution(resolutions, desiredResolution)
                    .ToString();
            }

            return resolution;
        }

        /// <summary>
        /// Same steps as the camera overload, applied to a bare video source, with the same null
        /// outcomes.
        /// </summary>
        private async Task<string> GetResolutionAsync(VapixVideoSource source, Resolution desiredResolution, CancellationToken ct)
        {
            string resolution = null;

            IEnumerable<Resolution> resolutions;
            try
            {
                resolutions = await resolutionsService.GetResolutionsAsync(source, ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Error when acquiring resolutions from {source}. {e}.");
                resolutions = new List<Resolution>();
            }

            if (resolutions.Any())
            {
                resolution = desiredResolutionService
                    .CalculateBestResolution(resolutions, desiredResolution)
                    .ToString();
            }

            return resolution;
        }
    }
}

/*
 * Turns on audio for a camera's video source and keeps a per-camera cache of audio status.
 * Enabling first reads which audio source the camera's audio channel uses. It then writes the
 * enable, support and AAC encoding parameters in a single set request. The read has to finish
 * before the write can be built, because the source index picks the parameter group. The cache
 * class only routes calls to its base and supplies Unknown as its default value.
 */
using System;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.Wrappers.Vapix.Param;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Parameters;

namespace CameraCompanion.Media.Audio.Configuration.Private
{
    class EnableAudioParameterService : IEnableAudioParameterService
    {
        private readonly IParamClientWrapper paramClientWrapper;
        private const string Aac = "aac";
        private const string Yes = "yes";

        public EnableAudioParameterService(IParamClientWrapper paramClientWrapper) => 
            this.paramClientWrapper = paramClientWrapper;

        public async Task EnableAsync(Camera camera, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera);
            Log.Info($"Enabling audio for {camera}.");

            // The returned index decides which AudioSource group gets the support and encoding
            // values.
            int sourceId = await GetAudioSourceAsync(camera, ct).ConfigureAwait(false);
            NameValueCollection parameters = BuildEnableAudioParameters((int) camera.VideoSourceIndex, sourceId);

            await paramClientWrapper.SetParametersAsync(camera.Device, parameters, ct).ConfigureAwait(false);
        }

        private async Task<int> GetAudioSourceAsync(Camera camera, CancellationToken ct)
        {
            var sourceParameter = Telvonex.Vapix.Parameters.Audio.A((int) camera.VideoSourceIndex).Source;
            NameValueCollection paramValue = await paramClientWrapper.GetParametersAsync(
                camera.Device,
                new[] {sourceParameter},
                ct).ConfigureAwait(false);
            // A missing or non-numeric value fails TryParse and ends in a VapixProtocolException,
            // so nothing is written to the camera.
            if (int.TryParse(paramValue[sourceParameter], out int audioSourceId))
            {
                return audioSourceId;
            }
            throw new VapixProtocolException("Error when parsing audio source index.");
        }

        /// <summary>
        /// Example: if video source index 0 reads back source 1, this enables audio channel 0 and
        /// sets support and AAC on audio source 1.
        /// </summary>
        private static NameValueCollection BuildEnableAudioParameters(int videoSourceIndex, int audioSource) =>
            new NameValueCollection
            {
                {Telvonex.Vapix.Parameters.Audio.A(videoSourceIndex).Enabled, Yes},
                {AudioSource.A(audioSource).AudioSupport, Yes},
                {AudioSource.A(audioSource).AudioEncoding, Aac}
            };
    }

    [Telvonex.Core.DependencyInjection.SingleInstance]
    class AudioConfigurationCache : CameraParameterCacheBase<CameraAudioStatus>, IAudioConfigurationCache
    {
        public AudioConfigurationCache(AudioStatusParser audioStatusParser)
            : base(audioStatusParser)
        {
        }

        public Task<CameraAudioStatus> GetAudioStatusAsync(CameraId cameraId) => GetCachedValueAsync(cameraId);

        public void UpdateAudioStatus(CameraId cameraId, CameraAudioStatus audioStatus) =>
            UpdateCachedValue(cameraId, audioStatus);

        /// <summary>
        /// Supplies the value the base cache uses for a camera ID with no stored status.
        /// </summary>
        protected override CameraAudioStatus GetDefaultValue(CameraId cameraId) => CameraAudioStatus.Unknown;
    }
}

/*
 * Tests single pieces of live video and audio: the streaming request parser, the audio status
 * parser, the resolution picker and filter, the audio buffer after release, and the door station
 * mute indicator. Every subject is built directly except the indicator, which comes from the
 * program container together with its stored settings.
 */
namespace Tests.LiveView
{
    using System;
    using System.Collections.Specialized;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.LiveView.DoorStation.Private;
    using CameraCompanion.Media.Audio.Configuration;
    using CameraCompanion.Media.Audio.Configuration.Private;
    using CameraCompanion.Media.Audio.Transmit.Private;
    using CameraCompanion.Media.StreamingSessions.Private;
    using CameraCompanion.Media.StreamProfiles.Resolutions;
    using CameraCompanion.Media.StreamProfiles.Resolutions.Private;
    using Telvonex.MediaStreaming.Protocols.Http;
    using Tests.Cameras;
    using Xunit;

    /// <summary>
    /// The rules the live video rests on: the local streaming server's request line, the audio
    /// status a camera's parameters give, and the stream resolution picked for a wanted size.
    /// </summary>
    public class StreamingAndAudioTests
    {
        [Fact]
        public void StreamingServerTakesAGetOfASessionIdAndRefusesOtherMethods()
        {
            var parser = new StreamingRequestParser(null);
            var id = Guid.NewGuid();

            // The path is the session GUID and the position is given in ticks. Five seconds is
            // 50,000,000 ticks, which must parse back to five seconds.
            var request = parser.Parse(new HttpRequest(HttpMethod.Get, new Uri($"/{id}?position={TimeSpan.FromSeconds(5).Ticks}", UriKind.Relative)));
            Assert.Equal((id, TimeSpan.FromSeconds(5)), (request.Identifier, request.Position));

            // The same path sent as a POST must throw rather than return a request.
            Assert.Throws<StreamingRequestException>(() => parser.Parse(new HttpRequest(HttpMethod.Post, new Uri($"/{id}", UriKind.Relative))));
        }

        /// <summary>
        /// The two camera rows differ only in the last part of the firmware version, so the camera
        /// limit lies between them. The door station row has a much lower version and is still
        /// Enabled, so the check depends on Brand.ProdType.
        /// </summary>
        [Theory]
        [InlineData("5.40.9.1", "Network Camera", CameraAudioStatus.OldFirmware)]
        [InlineData("5.40.9.2", "Network Camera", CameraAudioStatus.Enabled)]
        [InlineData("1.58", "Network Video Door Station", CameraAudioStatus.Enabled)]
        public void AudioNeedsTheFirmwareOfItsProductLine(string firmware, string productType, CameraAudioStatus expected)
        {
            var parameters = new NameValueCollection
            {
                { "Properties.Audio.Format", "g711,aac" },
                { "Properties.Audio.Audio", "yes" },
                { "Properties.Firmware.Version", firmware },
                { "Brand.ProdType", productType },
                { "Audio.A0.Source", "0" },
                { "Audio.A0.Enabled", "yes" },
                { "AudioSource.A0.AudioEncoding", "aac" },
                { "AudioSource.A0.AudioSupport", "yes" },
            };

            // Index 0 selects the A0 keys in the parameters.
            Assert.Equal(expected, new AudioStatusParser().ParseValue(parameters, 0));
        }

        [Fact]
        public void TheClosestResolutionOfTheWantedAspectRatioIsPicked()
        {
            var service = new DesiredResolutionService();
            var resolutions = new[] { new Resolution(640, 480), new Resolution(1280, 720), new Resolution(1920, 1080), new Resolution(1600, 1200) };

            // 1024x576 is 16:9, and the 16:9 choices are 1280x720 and 1920x1080, so the nearer
            // 1280x720 is picked. 1400x1050 is 4:3, and the 4:3 choices are 640x480 and 1600x1200,
            // so 1600x1200 is picked.
            Assert.Equal(new Resolution(1280, 720), service.CalculateBestResolution(resolutions, new Resolution(1024, 576)));
            Assert.Equal(new Resolution(1600, 1200), service.CalculateBestResolution(resolutions, new Resolution(1400, 1050)));
        }

        [Fact]
        public void ACameraWithNoResolutionsGetsNoneWhenTheyAreLimited()
        {
            // An empty list stays empty when resolutions are limited.
            Assert.Empty(new ResolutionFilter().FilterResolutions(Array.Empty<Resolution>(), limitResolutions: true));
        }

        [Fact]
        public async Task AReadAfterTheAudioBufferIsReleasedEndsTheStream()
        {
            var buffer = new AudioBuffer();
            // The buffer is released before any read.
            buffer.Release();

            // The read runs on a pool thread, so a blocking TakeNext cannot hold up the test.
            // WhenAny with a 5-second delay shows whether it returns.
            var read = Task.Run(buffer.TakeNext);

            Assert.Same(read, await Task.WhenAny(read, Task.Delay(TimeSpan.FromSeconds(5))));
            // A null result after release marks the end of the stream.
            Assert.Null(await read);
        }

        [Fact]
        public void UnmutingAfterAStartWithMuteStoredTurnsTheSoundBackOn()
        {
            var container = ProgramContainer.Build();
            // A stored volume of 0 and mute on are set before the indicator is created, like a
            // start with those settings saved.
            container.Resolve<IDoorStationVolumeSetting>().Value = 0;
            container.Resolve<IDoorStationMuteSetting>().Value = true;
            var played = -1;
            // The callback records the volume the indicator plays; -1 means it was never called.
            var indicator = (DoorStationVolumeIndicatorViewModel)container.Resolve<Func<Action<int>, IDoorStationVolumeIndicatorViewModel>>()(v => played = v);

            indicator.MuteCommand.Execute(null);

            Assert.False(indicator.IsMuted);
            // The played volume is 75 even though the stored volume was 0, so unmuting does not
            // bring back a zero volume.
            Assert.Equal(75, played);
        }
    }
}

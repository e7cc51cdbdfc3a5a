/*
 * Configures audio parameters on a device during installation. The current values are read in one
 * request. A pure decision step then builds the parameters to write: AAC encoding for sources
 * whose input is "yes", settings by product type, the first duplex mode when several are listed,
 * and the maximum receiver timeout. The parameters are written back in one request. A failed
 * decision or a VapixException raises a FailedToConfigureAudio notification and is logged, but
 * installation continues because no exception escapes for those cases.
 */
namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using global::Common.Mediating;
    using Finish;
    using System.Threading;
    using Telvonex.Core.Logging;
    using Telvonex.Vapix;
    using Devices;
    using Devices.ProductInfo;
    using Wrappers.Vapix.Param;
    using Telvonex.Vapix.Parameters;
    using Properties = Telvonex.Vapix.Parameters.Properties;
    using System.Linq;
    using System;
    using System.Threading.Tasks;

    internal class AudioInstallation : IAudioInstallation
    {
        private const string Aac = "aac";
        private const string Yes = "yes";
        private const string No = "no";
        private const char ValueSeparator = ',';
        /// <summary>
        /// Sent as the receiver timeout whenever the device reports that parameter with any
        /// non-blank value.
        /// </summary>
        private const string MaxReceiverTimeout = "9999";
        private const string DoorStationDefaultInputGain = "20";

        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IMediator mediator;

        public AudioInstallation(IParamClientWrapper paramClientWrapper, IMediator mediator)
        {
            this.paramClientWrapper = paramClientWrapper;
            this.mediator = mediator;
        }

        /// <summary>
        /// Only VapixException is caught. Any other exception from the parameter calls propagates
        /// to the caller.
        /// </summary>
        public async Task InstallAudioAsync(Device device, uint source, ProductType productType, CancellationToken ct)
        {
            using (Log.CreateDisposableContext()) {
                try {
                    Log.Info($"Configuring audio on {device}.");

                    IEnumerable<string> getParameters = BuildGetParameters();
                    NameValueCollection response =
                            await this.paramClientWrapper.GetParametersAsync(device, getParameters, ct: ct);

                    // False arises only when the device supports AAC but its source count cannot
                    // be parsed or is zero. Even a zero-source AAC device is reported as a
                    // failure.
                    if (!TryGetSetParameters(response, device, source, productType, out NameValueCollection parameters)) {
                        this.mediator.NotifyNewData(
                                new DeviceInstallStatusNotification(
                                        device.SerialNumber,
                                        DeviceInstallationStatus.FailedToConfigureAudio,
                                        StatusType.Error,
                                        null,
                                        source));
                        Log.Warn($"Failed to get audio parameters to set for {device}. Continuing installation.");
                        return;
                    }

                    // An empty collection means no AAC support, at most one duplex mode, and no
                    // receiver timeout, so nothing is written.
                    if (parameters.Count == 0) {
                        Log.Info($"Audio installation skipped, no parameters to set for {device}.");
                        return;
                    }

                    Log.Info($"Setting audio parameters {string.Join(", ", parameters.AllKeys)} for {device}.");
                    await this.paramClientWrapper.SetParametersAsync(device, parameters, ct);

                } catch (VapixException ex) {

                    this.mediator.NotifyNewData(
                            new DeviceInstallStatusNotification(
                                    device.SerialNumber,
                                    DeviceInstallationStatus.FailedToConfigureAudio,
                                    StatusType.Error,
                                    null,
                                    source));
                    Log.Warn($"Failed to install audio parameters for {device}. Continuing installation. {ex}.");
                }
            }
        }

        /// <summary>
        /// The AAC branch replaces setParameters with a new collection, and the duplex and timeout
        /// entries are appended afterwards. A device without AAC can therefore still get those two
        /// entries.
        /// </summary>
        private static bool TryGetSetParameters(
                NameValueCollection responseParameters,
                Device device,
                uint source,
                ProductType productType,
                out NameValueCollection setParameters)
        {
            setParameters = new NameValueCollection();

            if (HasAacEncoder(responseParameters)) {
                Log.Info($"{device} has AAC encoder support.");

                if (!TryGetNumberOfAudioSources(responseParameters, out int nbrAudioSources)) {
                    Log.Warn($"Failed to get number of audio sources from {device} when installing audio.");
                    return false;
                }

                setParameters = BuildAudioParameters(responseParameters, source, productType, nbrAudioSources);
            }

            // An empty string here means there is no duplex setting to write.
            string duplexMode = GetDuplexModeParameter(responseParameters);

            if (!string.IsNullOrWhiteSpace(duplexMode)) {
                setParameters.Add(Audio.DuplexMode, duplexMode);
            }

            if (!string.IsNullOrWhiteSpace(responseParameters[Audio.ReceiverTimeout])) {
                setParameters.Add(Audio.ReceiverTimeout, MaxReceiverTimeout);
            }

            return true;
        }

        /// <summary>
        /// Example: a reported value "x,y" yields "x", while a single value "x" or a missing
        /// parameter yields an empty string and so no change.
        /// </summary>
        private static string GetDuplexModeParameter(NameValueCollection responseParameters)
        {

            string? duplexMode = responseParameters[Properties.Audio.DuplexMode];
            if (duplexMode == null) {
                return string.Empty;
            }

            string[] allDuplexModes = duplexMode.Split(ValueSeparator);
            if (allDuplexModes.Length <= 1) {
                return string.Empty;
            }

            return allDuplexModes.First();
        }

        /// <summary>
        /// Zero sources is treated as a failure so that no per-source AAC or product settings are
        /// built.
        /// </summary>
        private static bool TryGetNumberOfAudioSources(NameValueCollection response, out int numberOfAudioSources)
        {
            if (!int.TryParse(response[AudioSource.NbrOfSources], out numberOfAudioSources)) {
                Log.Warn("Error when parsing number of audio sources.");
                return false;
            }

            if (numberOfAudioSources == 0) {
                Log.Info("Device has no audio sources.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The reported format list is split on commas and must contain an exact, case-sensitive
        /// "aac" entry. Padded entries such as " aac" do not match.
        /// </summary>
        private static bool HasAacEncoder(NameValueCollection response)
        {
            string? encoders = response[Properties.Audio.Format];

            if (string.IsNullOrWhiteSpace(encoders)) {
                Log.Info("Could not get encoders");
                return false;
            }

            return encoders.Split(ValueSeparator).Any(e => e.Equals(Aac, StringComparison.Ordinal));
        }

        /// <summary>
        /// Indexes run from 0 to the source count minus one. Input values are compared
        /// case-sensitively with "yes". Product types other than the three listed add no extra
        /// entries.
        /// </summary>
        private static NameValueCollection BuildAudioParameters(NameValueCollection response, uint source, ProductType productType, int numberOfAudioSources)
        {
            var nameValueCollection = new NameValueCollection();
            for (var i = 0; i < numberOfAudioSources; i++) {
                string? nbrAudiosource = response[Properties.Audio.Source.A(i).Input];
                if (nbrAudiosource!=null && nbrAudiosource.Equals(Yes, StringComparison.Ordinal)) {
                    nameValueCollection.Add(AudioSource.A(i).AudioEncoding, Aac);
                }
            }

            switch (productType) {
                case ProductType.DoorStation:
                    // NameValueCollection.Add with a collection appends its entries. A key already
                    // present would get the new value joined with a comma.
                    nameValueCollection.Add(AddDoorStationParameters(source, numberOfAudioSources));
                    break;
                case ProductType.Camera:
                    nameValueCollection.Add(AddCameraParameters(source));
                    break;
                case ProductType.Speaker:
                    nameValueCollection.Add(AddSpeakerParameters(source, numberOfAudioSources));
                    break;
            }

            return nameValueCollection;
        }

        /// <summary>
        /// Marks every audio source as supported and enables the audio channel at the given source
        /// index. The uint index is cast to int.
        /// </summary>
        private static NameValueCollection AddSpeakerParameters(uint source, int numberOfAudioSources)
        {
            var nameValueCollection = new NameValueCollection();
            for (var i = 0; i < numberOfAudioSources; i++) {
                nameValueCollection.Add(AudioSource.A(i).AudioSupport, Yes);
            }

            nameValueCollection.Add(Audio.A((int)source).Enabled, Yes);

            return nameValueCollection;
        }

        /// <summary>
        /// Cameras get the channel for the given source explicitly disabled rather than enabled.
        /// </summary>
        private static NameValueCollection AddCameraParameters(uint source)
        {
            return new NameValueCollection { { Audio.A((int)source).Enabled, No } };
        }

        private static NameValueCollection AddDoorStationParameters(uint source, int numberOfAudioSources)
        {
            var nameValueCollection = new NameValueCollection();
            for (var i = 0; i < numberOfAudioSources; i++) {
                nameValueCollection.Add(AudioSource.A(i).AudioSupport, Yes);
            }

            nameValueCollection.Add(Audio.A((int)source).Enabled, Yes);
            // Input gain is set only on source 0, whatever source index or source count is in use.
            nameValueCollection.Add(AudioSource.A(0).InputGain, DoorStationDefaultInputGain);

            return nameValueCollection;
        }

        /// <summary>
        /// These are the only values the decision step reads. The Input entry uses the all-sources
        /// form so that each indexed input comes back in one response.
        /// </summary>
        private static IEnumerable<string> BuildGetParameters()
        {
            return new[] {
                    Properties.Audio.Format,
                    AudioSource.NbrOfSources,
                    Properties.Audio.DuplexMode,
                    Properties.Audio.Source.A_All.Input,
                    Audio.ReceiverTimeout
            };
        }
    }
}

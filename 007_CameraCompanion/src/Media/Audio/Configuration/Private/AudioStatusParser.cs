/*
 * Turns a camera parameter response into a CameraAudioStatus for one video source.
 * GetRequestParameters names the parameters to fetch, and ParseValue checks them in a fixed order.
 * A missing AAC encoder or disabled device audio gives NotSupported, then too-old firmware gives
 * OldFirmware, then a disabled channel or source gives Disabled, and otherwise the result is
 * Enabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Telvonex.Vapix;
using Parameters = Telvonex.Vapix.Parameters;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Media.Audio.Configuration.Private
{
    class AudioStatusParser : ICameraParameterParser<CameraAudioStatus>
    {
        private const string Yes = "yes";
        private const string Aac = "aac";
        private const char EncoderSeparator = ',';
        private static readonly Version MinimumSupportedFirmwareVersion = new Version(5, 40, 9, 2);
        private static readonly Version MinimumSupportedDoorStationFirmwareVersion = new Version(1, 58);

        public IReadOnlyList<string> GetRequestParameters(uint videoSourceIndex)
        {
            // Audio source parameters are requested for all sources because the source index used
            // by this video channel is only known once its Source value is parsed.
            return new[]
            {
                Parameters.Audio.A((int) videoSourceIndex).Enabled,
                Parameters.Properties.Audio.Audio,
                Parameters.Properties.Audio.Format,
                Parameters.Properties.Firmware.Version,
                Parameters.Audio.A((int) videoSourceIndex).Source,
                Parameters.Brand.ProdType,
                Parameters.AudioSource.A_All.AudioEncoding,
                Parameters.AudioSource.A_All.AudioSupport
            };
        }

        public CameraAudioStatus ParseValue(NameValueCollection parameterResponse, uint videoSourceIndex)
        {
            // Unsupported hardware is checked first, so a device without AAC or device audio
            // reports NotSupported even when its firmware is old.
            if (!HasAacEncoder(parameterResponse) || !IsDeviceAudioEnabled(parameterResponse)) return CameraAudioStatus.NotSupported;

            if (NeedsFirmwareUpgrade(parameterResponse)) return CameraAudioStatus.OldFirmware;

            if (!IsAudioSourceForCameraEnabled(parameterResponse, videoSourceIndex) || !IsCameraAudioEnabled(parameterResponse, videoSourceIndex))
                return CameraAudioStatus.Disabled;

            return CameraAudioStatus.Enabled;
        }

        private static bool HasAacEncoder(NameValueCollection response)
        {
            var audioFormat = response[Parameters.Properties.Audio.Format];
            if (string.IsNullOrWhiteSpace(audioFormat)) return false;

            // Example: "g711,aac" splits into "g711" and "aac" and matches on the second entry, in
            // any letter case.
            return audioFormat.Split(EncoderSeparator).Any(e => e.Equals(Aac, StringComparison.OrdinalIgnoreCase));
        }

        private static bool IsDeviceAudioEnabled(NameValueCollection response)
        {
            return response[Parameters.Properties.Audio.Audio].EqualsIgnoreCase(Yes);
        }

        private static bool NeedsFirmwareUpgrade(NameValueCollection response)
        {
            // A missing or unparseable firmware version is not treated as needing an upgrade.
            if (Version.TryParse(response[Parameters.Properties.Firmware.Version], out Version version))
            {
                // Door stations use the lower 1.58 threshold, so door station firmware 1.60 passes
                // while 1.57 reports OldFirmware.
                if (ProductTypeParser.Parse(response[Parameters.Brand.ProdType]) == ProductType.DoorStation)
                {
                    return version < MinimumSupportedDoorStationFirmwareVersion;
                }

                return version < MinimumSupportedFirmwareVersion;
            }

            return false;
        }

        private static bool IsCameraAudioEnabled(NameValueCollection response, uint videoSourceIndex)
        {
            return response[Parameters.Audio.A((int) videoSourceIndex).Enabled].EqualsIgnoreCase(Yes);
        }

        private static bool IsAudioSourceForCameraEnabled(NameValueCollection response, uint videoSourceIndex)
        {
            // The channel's Source value is an index into the audio sources; a missing or
            // non-numeric value makes the channel Disabled.
            if (!int.TryParse(response[Parameters.Audio.A((int)videoSourceIndex).Source], out int audioSourceIndex))
                return false;

            return
                response[Parameters.AudioSource.A(audioSourceIndex).AudioEncoding].EqualsIgnoreCase(Aac) && 
                response[Parameters.AudioSource.A(audioSourceIndex).AudioSupport].EqualsIgnoreCase(Yes);
        }
    }
}

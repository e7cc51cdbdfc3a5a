using System;
using System.Text;

namespace CameraCompanion.Configuration.Private
{
    internal static class WaveSoundHelper
    {
        private const int WaveRiffHeaderSize = 44;

        /// <summary>
        /// Accepts only the canonical 44-byte PCM layout: "fmt " at 12 with size 16 and "data" at
        /// 36. Files with extra chunks before the data chunk are rejected.
        /// </summary>
        public static bool IsValidWaveRiffPcmHeader(byte[] headerBytes, long fileSize)
        {
            // Check whether we have at least the RIFF WAVE header
            if (headerBytes.Length < WaveRiffHeaderSize)
            {
                return false;
            }
            // Read dwChunkId "RIFF"
            if (Encoding.ASCII.GetString(headerBytes, 0, 4) != "RIFF")
            {
                return false;
            }

            // Read dwChunkSize
            // Uint32: total size of the WAVE audio file, this may be different than
            // the file size depending on where this audio-header is being used.
            // headerBytes[4-7].

            var dwChunkSize = BitConverter.ToUInt32(headerBytes, 4);

            // Read WAVE header
            if (Encoding.ASCII.GetString(headerBytes, 8, 4) != "WAVE")
            {
                return false;
            }

            // fmt subchunk
            if (Encoding.ASCII.GetString(headerBytes, 12, 4) != "fmt ")
            {
                return false;
            }

            if (BitConverter.ToUInt32(headerBytes, 16) != 16)
            {
                // Only valid for PCM: "This is the size of the rest
                // of the Subchunk which follows this number.""
                return false;
            }

            if (BitConverter.ToUInt16(headerBytes, 20) != 1)
            {
                // Wave Type/Compression-code=PCM
                // "PCM = 1 (i.e. Linear quantization). Values other than 1 indicate some
                // form of compression."
                return false;
            }


            // 2 - for stereo, 1 - for mono

            var numChannels = BitConverter.ToUInt16(headerBytes, 22);
            if (numChannels != 1 && numChannels != 2) // only mono or stereo
            {
                return false;
            }

            if (Encoding.ASCII.GetString(headerBytes, 36, 4) != "data")
            {
                // data subchunk, a subchunk that contains the size of the
                // data and the actual sound.
                return false;
            }


            // Check whether stream size value is consistent with file size
            var dwStreamSize = BitConverter.ToUInt32(headerBytes, 40);
            // The sums are computed as long, so sizes near the uint limit cannot wrap. For
            // example, a dwChunkSize of 1000 requires a file of at least 1008 bytes. Files larger
            // than the header claims still pass.
            if (fileSize < dwChunkSize + 8)
            {
                // Missing/incorrect RIFF/WAVE size
                return false;
            }

            if (fileSize < dwStreamSize + 44)
            {
                // Missing/incorrect data size
                return false;
            }

            return true;
        }

        /// <summary>
        /// Modifies the array in place and returns the same array.
        /// </summary>
        public static byte[] ConfigureWaveDataLengthZero(byte[] bytes)
        {
            if (bytes.Length < WaveRiffHeaderSize)
            {
                return bytes;
            }

            // Read When dwStreamSize is set to 0 the System.Media.SoundPlayer
            // will continue playing the file until the end of the file.
            bytes[4] = 36;
            // 36 is the RIFF size of a 44-byte header with an empty data chunk (44 minus 8). Bytes
            // 40 to 43 zero the data size.
            bytes[5] = 0;
            bytes[6] = 0;
            bytes[7] = 0;
            bytes[40] = 0;
            bytes[41] = 0;
            bytes[42] = 0;
            bytes[43] = 0;
            return bytes;
        }
    }
}

/*
 * Stores one user-chosen door station sound as a WAV file under the application data folder and
 * opens it again for playback. SaveSoundAsync checks the source's first 64 bytes with
 * WaveSoundHelper and test-plays them. It then copies the file, retrying only on sharing
 * violations. Failures become SaveSoundResult values instead of exceptions, and IOException
 * HResults are mapped to the sharing-violation and disk-full cases. TryGetSound likewise reports
 * failure as false rather than throwing.
 */
using System;
using System.IO;
using System.Media;
using System.Threading.Tasks;
using NorraRia.Common.Delay;
using Telvonex.Core.Logging;
using Common.Settings;

namespace CameraCompanion.Configuration.Private
{
    internal sealed class DoorStationClientFileRepository : IDoorStationClientFileRepository
    {
        /// <summary>
        /// These HResult values are compared with IOException.HResult in SaveSoundAsync and
        /// CopyAsync to pick the result or decide on a retry.
        /// </summary>
        private const int HrErrorHandleDiskFull = unchecked((int)0x80070027);
        private const int HrErrorDiskFull = unchecked((int)0x80070070);
        private const int HrErrorSharingViolation = unchecked((int)0x80070020);
        private const string SoundFolder = @"Sound";
        private const string SoundFileName = @"Door station.wav";
        /// <summary>
        /// Counts every copy attempt, the first one included; with the one-second retryWaitTime
        /// this means at most four waits.
        /// </summary>
        private const uint MaxFileCreateAttempts = 5;
        private readonly IApplicationDataPath applicationDataPath;
        private readonly IDelayService delayService;
        private readonly TimeSpan retryWaitTime = TimeSpan.FromSeconds(1);

        public DoorStationClientFileRepository(IApplicationDataPath applicationDataPath, IDelayService delayService)
        {
            this.applicationDataPath = applicationDataPath;
            this.delayService = delayService;
        }

        /// <summary>
        /// Recomputed on each access from applicationDataPath.Value, giving the Sound subfolder's
        /// "Door station.wav".
        /// </summary>
        private string RepoFilePath => Path.Combine(applicationDataPath.Value, SoundFolder, SoundFileName);

        public bool TryGetSound(out Stream stream)
        {
            stream = null;
            try
            {
                if (File.Exists(RepoFilePath))
                {
                    // On true the caller owns the returned stream and must dispose it.
                    stream = File.OpenRead(RepoFilePath);
                    return true;
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Could not open the sound file. {e}");
            }

            return false;
        }

        public async Task<SaveSoundResult> SaveSoundAsync(string sourceFilename)
        {
            // Runs before the try, so an exception while creating the folder reaches the caller
            // instead of becoming a SaveSoundResult.
            Directory.CreateDirectory(Path.Combine(applicationDataPath.Value, SoundFolder));
            try
            {
                if (!ValidateSound(sourceFilename))
                {
                    return SaveSoundResult.NotSupportedFormatError;
                }

                await CopyAsync(sourceFilename);
                return SaveSoundResult.Success;
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Warn("Unauthorized access. {0}", e);
                return SaveSoundResult.UnauthorizedAccessError;
            }
            catch (IOException e)
            {
                Log.Warn("IO exception. {0}", e);
                var result = e.HResult;
                switch(result) 
                {
                    // Here a sharing violation means CopyAsync used up all its attempts, because
                    // that is the only case in which it rethrows this error.
                    case HrErrorSharingViolation:
                        return SaveSoundResult.FileSharingViolationError;
                    case HrErrorHandleDiskFull:
                    case HrErrorDiskFull:
                        return SaveSoundResult.DiskIsFullError;
                    default:
                        return SaveSoundResult.UnknownError;
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Unexpected exception. {0}", e);
                return SaveSoundResult.UnknownError;
            }
        }

        private async Task CopyAsync(string sourceFilename)
        {
            // Example: five sharing violations in a row log attempts 0 to 4, wait one second after
            // each of the first four, and rethrow on the fifth.
            uint retryCounter = 0;
            while (true)
            {
                try
                {
                    using (var source = File.Open(sourceFilename, FileMode.Open, FileAccess.Read))
                    using (var destination = File.Create(RepoFilePath))
                    {
                        await source.CopyToAsync(destination);
                        break;
                    }
                }
                catch(IOException ioException)
                {
                    if (ioException.HResult == HrErrorSharingViolation)
                    {
                        Log.Warn($"Failed to create file {RepoFilePath}. Attempt {retryCounter}. {ioException}");
                        ++retryCounter;
                        if (retryCounter >= MaxFileCreateAttempts)
                        {
                            throw;
                        }
                        await delayService.WaitAsync(retryWaitTime);
                    }
                    else
                    {
                        // Any other IOException ends the loop at once, with no retry.
                        throw;
                    }
                }
            }

        }

        private static bool ValidateSound(string filename)
        {
            // The sample is always 64 bytes long; a shorter file leaves the rest zeroed, and those
            // zeros then fail the header checks.
            var bytes = GetSmallWaveSample(filename);
            var fileInfo = new FileInfo(filename);
            var fileSize = fileInfo.Length;

            if (!WaveSoundHelper.IsValidWaveRiffPcmHeader(bytes, fileSize))
            {
                Log.Warn($"Not a valid WAVE RIFF PCM header.");
                return false;
            }

            try
            {
                // Only the 64 sampled bytes are played, with the chunk size set to 36 and the data
                // length set to 0; any exception from loading or playing marks the file invalid.
                using (var memoryStream = new MemoryStream(WaveSoundHelper.ConfigureWaveDataLengthZero(bytes)))
                using (var player = new SoundPlayer(memoryStream))
                {
                    player.PlaySync();
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Warn($@"Validation failed. {e}");
                return false;
            }
        }

        private static byte[] GetSmallWaveSample(string filename)
        {
            using (var source = File.Open(filename, FileMode.Open, FileAccess.Read))
            {
                var buffer = new byte[64];
                // A single Read may return fewer bytes than asked for; the rest of the buffer
                // keeps its zero value.
                source.Read(buffer, 0, buffer.Length);
                return buffer;
            }
        }
    }
}

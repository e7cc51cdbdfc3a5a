/*
 * Reads a stored sound as a Stream using the Try pattern, and saves a new one from a source file
 * name, returning a SaveSoundResult.
 */
using System.IO;
using System.Threading.Tasks;
using CameraCompanion.Configuration.Private;

namespace CameraCompanion.Configuration
{
    /// <summary>
    /// Implemented by DoorStationClientFileRepository.
    /// </summary>
    internal interface IDoorStationClientFileRepository
    {
        /// <summary>
        /// A returned Stream is IDisposable, so the caller must dispose it.
        /// </summary>
        bool TryGetSound(out Stream stream);

        Task<SaveSoundResult> SaveSoundAsync(string sourceFilename);
    }
}
